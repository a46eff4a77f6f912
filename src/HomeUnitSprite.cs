/*
 * Makes a home-screen team slot clickable: a slot with a StorageID opens that unit's info, and a
 * slot without one opens the character screen.
 */
using UnityEngine;

public class HomeUnitSprite : MonoBehaviour
{
	[HideInInspector]
	public int?	StorageID;


	Type type
	{
		get
		{
			if (StorageID != null)
			{
				return Type.Unit;
			}
			else
			{
				return Type.Character;
			}
		}
	}

	void OnClick()
	{
		switch (type)
		{
			case Type.Unit:
				SoundManager.SFX.Play(SoundManager.SFX.OK);
				GameManager.instance.LoadUnitInfo((int)StorageID, "storage");
				break;

			case Type.Character:
				HomePanel.instance.CharacterButtonClick();
				break;
		}
	}


	enum Type
	{
		Unit,
		Character,
	}
}
