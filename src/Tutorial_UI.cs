/*
 * Shows one tutorial step. Write places the character at the step's x on a fixed y of -110 with
 * the step's scale, moves and rotates the arrow, and passes the text to the dialog box. uiOpen and
 * uiClosed call MoveIn or MoveOut on the root animation only while its isState flag is false.
 */
using UnityEngine;
using System.Collections;

public class Tutorial_UI : MonoBehaviour 
{
	private Tutorial_Dialogbox dialogBox;
	private AF_SPRITE_ANI AF; 
    private UISprite arrowSprite;
	private NguiAnim anim;
    
	private Tutorial_Model MODEL
	{
		get
		{
			return Tutorial_Manager.instance.MODEL;
		}
	}
	
	
	private void Awake()
	{
		dialogBox = 		transform.FindChild("Dialogbox").GetComponent<Tutorial_Dialogbox>();
		AF =				transform.FindChild("AF_Scale/AF").GetComponent<AF_SPRITE_ANI>();
        arrowSprite = transform.FindChild("arrow").GetComponent<UISprite>();
		anim = transform.GetComponent<NguiAnim>();
	}
	
	public IEnumerator uiOpen()
    {
		
        
		if (!anim.isState)
		{
			anim.MoveIn();
		}
			
        // Returns at once. uiClosed instead waits 0.25 s, so the manager's Closed continues only
        // after that delay.
        yield break;
    }
	
	public IEnumerator uiClosed()
    {
		if (!anim.isState)
		{
			anim.MoveOut();
		}
			
		yield return new WaitForSeconds(0.25f);
    }

    
    public void Write(Tutorial_Info info)
    {
        AF.transform.localPosition = VVector3.GetVector3(info.npcPosX, -110.0f, 0);
        AF.transform.localScale = info.npcScale;
        Debug.logger.Log(info.npcScale);
        arrowSprite.transform.localPosition = VVector3.GetVector3(info.arrowposVec2.x, info.arrowposVec2.y, 0);
        // Sets world rotation, not local, from Euler angles in degrees.
        arrowSprite.transform.rotation = Quaternion.Euler( info.arrowRotation );
        dialogBox.View_Message(info.msg);

    }

    public void Release()
    {
        dialogBox.Release();
        dialogBox = null;
    }
}
