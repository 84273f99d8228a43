/*
 * Eases its own GameObject toward a target along X or Y, and offers helpers to show, hide or
 * destroy it. Tracking_X or Tracking_Y stores the target and sets a flag. Update then moves the
 * object a fifth of the remaining gap each frame until that step drops below 0.0001, which clears
 * the flag.
 */
using UnityEngine;

public class NGUI_MYSET : MonoBehaviour
{
	private GameObject m_target;
	private bool m_isX_tracking;
	private bool m_isY_tracking;

	public void SetActive_true()
	{
		this.gameObject.SetActive( true );
	}
	
	public void SetActive_false()
	{
		this.gameObject.SetActive( false );
	}
    
    public void SelfDestroy()
    {
        Destroy(gameObject);
    }
    

	public void Tracking_X( GameObject _target )
	{
		m_isX_tracking = true;
		m_target = _target;
	}
	
	public void Tracking_Y( GameObject _target )
	{
		// A target with a UIToggle that is off starts no Y tracking; a target without a UIToggle
		// always does.
		if( _target.GetComponent<UIToggle>() != null && !_target.GetComponent<UIToggle>().value ) return;
		
		m_isY_tracking = true;
		m_target = _target;
	}
	
	void Update()
	{
		if( m_isX_tracking )
		{
			// Example: target x 10 and own x 0 give a step of 2, then a step of 1.6 from x 2, so
			// each frame leaves four fifths of the gap.
			float diff_x = ((m_target.transform.position.x-this.transform.position.x))/5.0f;
			
			if( diff_x < 0.0001 && diff_x > -0.0001 )
			{
				diff_x = diff_x*10f;
				m_isX_tracking = false;
			}
				
			this.transform.position = new Vector3(this.transform.position.x + diff_x, this.transform.position.y, this.transform.position.z );
		}


		if( m_isY_tracking )
		{
			float diff_y = ((m_target.transform.position.y-this.transform.position.y))/5.0f;
			
			if( diff_y < 0.0001 && diff_y > -0.0001 )
			{
				diff_y = diff_y*10f;
				m_isY_tracking = false;
			}
			
			this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + diff_y, this.transform.position.z );
		}
	}
}
