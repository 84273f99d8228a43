/*
 * Shows one gacha rate row: write sets the name and percent labels, and MoveIn plays the row's
 * NguiAnim.
 */
using UnityEngine;

public class GachaInfoObject : MonoBehaviour 
{
	private NguiAnim Anim;
	public UILabel itemnameLabel;
	public UILabel percentLabel;

	void Awake()
	{
		Anim = transform.GetComponent<NguiAnim>();
	}

	void Start()
	{
		// Start overwrites any inspector-assigned labels with the named children, so a write
		// before Start uses the inspector values.
		itemnameLabel = transform.FindChild("Name Label").GetComponent<UILabel>();
		percentLabel = transform.FindChild("Percent Label").GetComponent<UILabel>();
	}

	public void MoveIn()
	{
		Anim.MoveIn();
	}

	public void write(string name, string percent)
	{
		itemnameLabel.text = name;
		percentLabel.text = percent;
	}

	void OnDestroy()
	{
		itemnameLabel = null;
		percentLabel = null;
		Anim = null;

		Destroy(this);
	}
};
