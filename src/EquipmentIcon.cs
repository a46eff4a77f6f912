/*
 * Fills an equipment icon's sprites and labels from an Item and sends clicks on to equipping it.
 * SetEquipmentInfo stores the item's StorageID and whether equipping is allowed. ClickCall reads
 * both, so it does nothing until SetEquipmentInfo has been called with canEquip true. Labels left
 * unassigned are skipped, so the same script works on icons that lack them.
 */
using System;
using UnityEngine;

public class EquipmentIcon : MonoBehaviour {
	public UI2DSprite Image;

	public GameObject HolderContainer;
	public UI2DSprite HolderImage;

	public UILabel NameLabel;

	public GameObject TypeContainer;
	public UI2DSprite TypeSprite;
	public Sprite WeaponSprite;
	public Sprite ArmorSprite;
	public UILabel TypeLabel;

	public UILabel BaseLabel;
	public UILabel DescriptionLabel;
	public UILabel EnhanceLabel;

	public GameObject EquipedLogo;

	public GameObject WarningContainer;

	[HideInInspector] public int StorageID;
	[HideInInspector] public int HolderID;

	private bool mCanEquip;

	/// <summary>
	/// Only WEAPON and ARMOR are handled; any other item type throws here and in BaseStatType.
	/// </summary>
	private Sprite GetTypeSprite(GlobalEnum.ItemType type) {
		switch (type) {
		case GlobalEnum.ItemType.WEAPON:
			return WeaponSprite;
		case GlobalEnum.ItemType.ARMOR:
			return ArmorSprite;
		default:
			throw new Exception("Cannot find item type: " + type);
		}
	}

	private string BaseStatType(GlobalEnum.ItemType type) {
		switch (type) {
		case GlobalEnum.ItemType.WEAPON:
			return "ATK";
		case GlobalEnum.ItemType.ARMOR:
			return "DEF";
		default:
			throw new Exception("Cannot find item type: " + type);
		}
	}

	/// <summary>
	/// The clicked object is ignored; the equip uses the StorageID stored by SetEquipmentInfo.
	/// </summary>
	public void ClickCall(GameObject obj) {
		if (mCanEquip) {
			UnitAndCharacterInfoPanel.instance.Equip(StorageID);
		}
	}

	public void SetEquipmentInfo(Item item) {
		// Equipping stays off by default.
		SetEquipmentInfo(item, false);
	}

	public void SetEquipmentInfo(Item item, bool canEquip) {
		mCanEquip = canEquip;
		StorageID = item.StorageID;

		if (EnhanceLabel != null) {
			// A level of 0 or below shows no text, and level 3 shows +3.
			if (item.EnhanceLevel > 0) {
				EnhanceLabel.text = "+" + item.EnhanceLevel.ToString ();
			} else {
				EnhanceLabel.text = string.Empty;
			}
		}

		// A non-null NameLabel stands for the whole detail block, so TypeSprite, TypeLabel and
		// BaseLabel are used without their own checks.
		if (NameLabel != null) {
			NameLabel.text = item.Data.Name;
			TypeSprite.sprite2D = GetTypeSprite(item.Data.Type);
			TypeLabel.text = Utils.UpperCaseFirst(item.Data.Type.ToString(), ' ', false);
			// A weapon with Stat 120 reads ATK + followed by Utils.NumberFormat(120).
			BaseLabel.text = BaseStatType(item.Data.Type) + " +" + Utils.NumberFormat(item.Stat);
		}

		if (DescriptionLabel != null) {
			DescriptionLabel.text = item.Data.Description;
		}
	}

	public void Unset(Sprite DefaultImage) {
		EnhanceLabel.text = string.Empty;
		SetImage(DefaultImage);
	}

	public void SetImage(Sprite sprite) {
		Image.sprite2D = sprite;
		// The image is fixed at 75 by 75 whatever the sprite's own size.
		Image.SetDimensions(75, 75);
	}

	public void SetHolderImage(Sprite sprite) {
		SetHolderImage (sprite, false);
	}

	public void SetHolderImage(Sprite sprite, bool isIgnoreHolderFade) {
		Utils.Show(HolderContainer);
		// Setting the sprite name to null clears the container's own UISprite image.
		if (isIgnoreHolderFade) HolderContainer.GetComponent<UISprite>().spriteName = null;
		HolderImage.sprite2D = sprite;
		HolderImage.SetDimensions (30, 30);
	}

	public void SetWarning(string warningText) {
		Utils.Show(WarningContainer);
		// The container itself carries the UILabel that shows the text.
		WarningContainer.GetComponent<UILabel>().text = warningText;
	}
}
