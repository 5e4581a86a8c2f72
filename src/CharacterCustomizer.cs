/*
 * Builds and edits a UMA avatar under a parent transform, and keeps it as a recipe string through
 * Saver under "characterRecipe". Each GenerateUMA overload creates a "MyUMA" object. It then
 * either loads a stored or given recipe, or builds a fresh 20-slot male recipe with humanoid DNA.
 * After that, the shared umaData and umaDna fields point at that avatar, and the clothing, colour
 * and slider methods edit its recipe in place. Edits set dirty flags and call Dirty so the
 * generator rebuilds the avatar. The CharacterCreated handler fills the sliders, starts the shape
 * polling coroutine and sets characterReady; only after that do slider changes reach the DNA.
 */
using System.Collections;
using System.Collections.Generic;
using UMA;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CharacterCustomizer : MonoBehaviour
{
	public bool ClearRecipeOnStart;
	/// <summary>
	/// Set by the first instance to wake; later instances leave it unchanged, and nothing in this
	/// class clears it.
	/// </summary>
	public static CharacterCustomizer Instance;
	/// <summary>
	/// False until CharacterCreated fires; while it is false, updateShapeAttrs ignores slider
	/// changes.
	/// </summary>
	private bool characterReady;

	public Transform parent;
	public Transform gunDummy;
	
	public UMAGeneratorBase generator;
	public SlotLibrary slotLibrary;
	public OverlayLibrary overlayLibrary;
	public RaceLibrary raceLibrary;

	public RuntimeAnimatorController animController;

	/// <summary>
	/// These point at the avatar built by the most recent GenerateUMA call. Every slot, overlay and
	/// DNA helper below reads them, so none of those helpers may run before a GenerateUMA call.
	/// umaTutorialDNA is set only when a fresh recipe is built.
	/// </summary>
	UMAData umaData;
	UMADnaHumanoid umaDna;
	UMADnaTutorial umaTutorialDNA;

	/*****************/
	/* SLOT NUMBERS */
	/*****************/
	[Header("Slot Numbers")]
	//5 is pants
	//9 is shirt
	//7 is hat

	public int snEyes = 0;
	/// <summary>
	/// These fields index the recipe's slotDataList, so each must stay below numberOfSlots.
	/// CreateMale fills slots by literal index and does not read them.
	/// </summary>
	public int snInnerMouth = 1;
	public int snFace = 2;
	public int snTorso = 3;
	public int snHands = 4;
	public int snLegs = 5;
	public int snFeet = 6;
	public int snTee = 9;
	public int snHat = 7;

	/*******************/
	/* Single Slots */
	/*******************/
	[Header("Single Slots")]
	public string pantsSlot = "Pants";
	/// <summary>
	/// CreateMale puts this overlay in slot 5, and SelectPantsColor looks it up by name, so it must
	/// match the overlay actually in the legs slot.
	/// </summary>
	public string pantsOverlay = "Pants Brown";
	
	public string shoesSlot = "shoes";
	public string shoesOverlay = "shoes";

	public Color shoesDefaultColor = Color.gray;
	public Color pantsDefaultColor = Color.magenta;

	/*********************/
	/* Default Slot Names */
	/*********************/
	[Header("Default Slot Names")]
	public string sTorsoFull = "MaleTorso";
	public string sTorsoTee = "Torso Tee";

	/************************/
	/* Default Overlay Names */
	/************************/
	[Header("Default Overlay Names")]
	public string ovTorso = "MaleBody01";
	public Color defaultSkinToneColor;
	/// <summary>
	/// Get reads SettingsManager.SkinTone (the "skinTone" key) and falls back to
	/// defaultSkinToneColor while it is empty. Set writes defaultSkinToneColor and the "skinTone"
	/// key, so a set value reads back at once.
	/// </summary>
	public Color SkinToneColor
    {
        get
        {
			//this panel is activated only when the player wants to change skin color. So we choose whatever is there in settingsmanager. If the player doesnt want to
			//then we show him default color
			if (SettingsManager.SkinTone==string.Empty)
            {
				return defaultSkinToneColor;
			}
			return ElvaroUtils.HexToColor(SettingsManager.SkinTone);
        }
        set
        {
            defaultSkinToneColor = value;
            Saver.SaveColor("skinTone", value);
        }
    }


	//Clothing optionf for dropdown, with slot and overlay names defined for each
	public ClothesTop[] clothesTops;
	public Hat[] hats;
	//Are overlay colorable
	//torso colorable colored...top half is torso, bottom half is pants

	//hat is colorable

	/**********************************/
	/* Show/Hide and Populate Clothes */
	/*********************************/

	public GameObject topsListItem;
	public GameObject topsList;
	public GameObject hatsList;
	public GameObject hatsListItem;

	/// <summary>
	/// Only textureNames[0] is read. For the NONE type, slotName is ignored and sTorsoFull with
	/// ovTorso is used instead.
	/// </summary>
	[System.Serializable]
	public class ClothesTop
	{
		public string displayName;
		public string slotName;
		public TopType type;
		public bool colorable;
		public string[] textureNames;
	}

	/// <summary>
	/// SetHat reads only textureNames[0]; the slotName and textureNames of hats[0] are never read,
	/// because that entry only removes the hat.
	/// </summary>
	[System.Serializable]
	public class Hat
	{
		public string displayName;
		public string slotName;
		public bool isColorable;
		public string[] textureNames;
	}

	void Awake()
	{
		print("Awake called");
		if (Instance == null)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// Blanking the stored recipe makes GenerateUMA take its fresh-male branch, since it loads only
	/// when the stored string is non-empty.
	/// </summary>
	void OnEnable()
	{
		if (ClearRecipeOnStart)
		{
			Saver.SaveString("characterRecipe", string.Empty);
		}
		InstantiateCharacter();
	}

	/// <summary>
	/// Stops the endless updateShape loop before the avatar it edits is destroyed; each later
	/// OnEnable builds a new avatar.
	/// </summary>
	void OnDisable()
	{
		StopAllCoroutines();
		DeleteCharacter();
	}

	public void PopulateTopsList()
	{
		// Each generated item shows displayName on the Text of its first child and, through the
		// captured itemIndex, applies that entry when clicked.
		ElvaroUtils.PopulateList(topsList, topsListItem, clothesTops.Length, 70f, delegate (GameObject item, int itemIndex)
		{
			item.GetComponent<Button>().transform.GetChild(0).GetComponent<Text>().text = clothesTops[itemIndex].displayName;
			item.GetComponent<Button>().onClick.AddListener(() => { SetTopClothing(itemIndex); });
		});
	}

	public void PopulateHatsList()
	{
		// Same pattern as the tops list, with each item wired to SetHat.
		ElvaroUtils.PopulateList(hatsList, hatsListItem, hats.Length, 70f, delegate (GameObject item, int itemIndex)
		{
			item.GetComponent<Button>().transform.GetChild(0).GetComponent<Text>().text = hats[itemIndex].displayName;
			item.GetComponent<Button>().onClick.AddListener(() => { SetHat(itemIndex); });
		});
	}


	/**********************************/
	/* Saving and Loading Recipes/DNA */
	/*********************************/

	public void Save()
	{
		// Serialises the avatar made by InstantiateCharacter (tempDynamicAvatar), not one returned
		// by a direct GenerateUMA call. It goes through a throwaway UMATextRecipe that is
		// destroyed once its string is copied.
		UMATextRecipe tempRecipe = ScriptableObject.CreateInstance<UMATextRecipe>();
		tempRecipe.Save(tempDynamicAvatar.umaData.umaRecipe, tempDynamicAvatar.context);
		SaveString = tempRecipe.recipeString;
		Destroy(tempRecipe);
		Saver.SaveString("characterRecipe", SaveString);
	}

	public void Load(UMADynamicAvatar umaDynamicAvatar)
	{
		// A missing key yields an empty string; GenerateUMA checks for that before it calls this
		// overload.
		SaveString = Saver.GetString("characterRecipe", string.Empty);
		UMATextRecipe tempRecipe = ScriptableObject.CreateInstance<UMATextRecipe>();
		tempRecipe.recipeString = SaveString;

		umaDynamicAvatar.Load(tempRecipe);
		Destroy(tempRecipe);
	}

	public void Load(UMADynamicAvatar umaDynamicAvatar, string givenRecipe)
	{
		// Same as the stored-recipe overload, but the recipe string comes from the caller.
		SaveString = givenRecipe;
		UMATextRecipe tempRecipe = ScriptableObject.CreateInstance<UMATextRecipe>();
		tempRecipe.recipeString = SaveString;

		umaDynamicAvatar.Load(tempRecipe);
		Destroy(tempRecipe);
	}


	/**********************************/
	/* On Button Click Functions ********/
	/*********************************/

	public void SetTopClothing(int index)
    {
		print("Setting topcloth number " + index);
		ClothesTop clothTop = clothesTops[index];
		// Non-colourable tops apply at once. Colourable ones open the picker, seeded with channel
		// 0 of the first overlay in the torso slot, and run the same four cases in its callback
		// with the picked colour on the garment overlay.
		if (!clothTop.colorable)
		{
			// HALFSLEEVE keeps a skin torso mesh (sTorsoTee) and puts the garment in the tee slot.
			// FULLSLEEVE replaces the torso with the garment. FULLSLEEVEWITHHANDS also clears the
			// hands slot, since the garment covers them. NONE restores the bare sTorsoFull torso.
			// Skin overlays take the saved "skinTone" colour and fall back to SkinToneColor.
			switch (clothTop.type)
			{
				case TopType.HALFSLEEVE:
					SetSlot(snTorso, sTorsoTee);
					AddOverlay(snTorso, ovTorso, Saver.GetColor("skinTone", SkinToneColor));

					SetSlot(snTee, clothTop.slotName);
					AddOverlay(snTee, clothTop.textureNames[0]);

					// Restores hands that an earlier FULLSLEEVEWITHHANDS choice may have removed.
					AddHands();
					break;
				case TopType.FULLSLEEVE:
					SetSlot(snTorso, clothTop.slotName);
					AddOverlay(snTorso, clothTop.textureNames[0]);

					// Clearing the tee slot removes a half-sleeve garment left over from an
					// earlier choice.
					RemoveSlot(snTee);
					AddHands();
					break;
				case TopType.FULLSLEEVEWITHHANDS:
					SetSlot(snTorso, clothTop.slotName);
					AddOverlay(snTorso, clothTop.textureNames[0]);

					RemoveSlot(snTee);
					RemoveSlot(snHands);
					break;
				case TopType.NONE:
					SetSlot(snTorso, sTorsoFull);
					AddOverlay(snTorso, ovTorso, Saver.GetColor("skinTone", SkinToneColor));

					RemoveSlot(snTee);
					AddHands();
					break;
			}

			// All three flags are raised because slots swap meshes and textures, not just colours.
			umaData.isMeshDirty = true;
			umaData.isTextureDirty = true;
			umaData.isShapeDirty = true;
			umaData.Dirty();
			print("Set cloth to " + clothTop.displayName);
		}
		else
		{
			UIManager.Instance.WindowManager.ShowColorSelectWindow(umaData.umaRecipe.GetSlot(snTorso).GetOverlay(0).GetColor(0), delegate (Color color) {
				switch (clothTop.type)
				{
					case TopType.HALFSLEEVE:
						SetSlot(snTorso, sTorsoTee);
						AddOverlay(snTorso, ovTorso, Saver.GetColor("skinTone", SkinToneColor));

						SetSlot(snTee, clothTop.slotName);
						AddOverlay(snTee, clothTop.textureNames[0], color);

						AddHands();
						break;
					case TopType.FULLSLEEVE:
						SetSlot(snTorso, clothTop.slotName);
						AddOverlay(snTorso, clothTop.textureNames[0], color);

						RemoveSlot(snTee);
						AddHands();
						break;
					case TopType.FULLSLEEVEWITHHANDS:
						SetSlot(snTorso, clothTop.slotName);
						AddOverlay(snTorso, clothTop.textureNames[0], color);

						RemoveSlot(snTee);
						RemoveSlot(snHands);
						break;
					case TopType.NONE:
						SetSlot(snTorso, sTorsoFull);
						AddOverlay(snTorso, ovTorso, Saver.GetColor("skinTone", SkinToneColor));

						RemoveSlot(snTee);
						AddHands();
						break;
				}

				umaData.isMeshDirty = true;
				umaData.isTextureDirty = true;
				umaData.isShapeDirty = true;
				umaData.Dirty();
				print("Set cloth to " + clothTop.displayName);
			});
        }

	}

	public void SelectShoeColor()
    {
		// The picker opens on channel 0 of the named shoe overlay, and only that overlay in the
		// feet slot is recoloured.
		UIManager.Instance.WindowManager.ShowColorSelectWindow(umaData.umaRecipe.GetSlot(snFeet).GetOverlay(shoesOverlay).GetColor(0), delegate (Color color)
		{

			ColorOverlay(snFeet, shoesOverlay, color);

			umaData.isMeshDirty = true;
			umaData.isTextureDirty = true;
			umaData.isShapeDirty = true;
			umaData.Dirty();
			print("Set shoe color to " + color);
		});
	}

	public void SelectPantsColor()
	{
		UIManager.Instance.WindowManager.ShowColorSelectWindow(umaData.umaRecipe.GetSlot(snLegs).GetOverlay(pantsOverlay).GetColor(0), delegate (Color color)
		{
			ColorOverlay(snLegs, pantsOverlay, color);

			umaData.isMeshDirty = true;
			umaData.isTextureDirty = true;
			umaData.isShapeDirty = true;
			umaData.Dirty();
			print("Set shoe color to " + color);
		});
	}



	//skin tone/color can be changed afterwards
	public void SelectSkinToneColor()
	{
		UIManager.Instance.WindowManager.ShowColorSelectWindow(SkinToneColor, delegate (Color color)
		{
			SetSkinTone(color);
		});
	}

	public void SetSkinTone(Color color)
    {
		// The setter stores the colour under "skinTone" and updates defaultSkinToneColor, so skin
		// overlays created later by AddHands or clothing changes use it.
		SkinToneColor = color;
		print("Selected skin tone : " + ElvaroUtils.ColorToHex(SkinToneColor));

		// A missing slotLibrary is only logged; the recolouring below does not use it.
		if (slotLibrary == null)
		{
			Debug.LogError("SlotLibrary not assigned to character customizer");
		}
		// Overlays are matched by name within each slot, so the face uses its head overlay while
		// the other slots use the body overlay.
		ColorOverlay(snHands, "MaleBody01", SkinToneColor);
		ColorOverlay(snFace, "MaleHead02", SkinToneColor);
		ColorOverlay(snFeet, "MaleBody01", SkinToneColor);
		ColorOverlay(snTorso, "MaleBody01", SkinToneColor);

		// Only the texture flag is raised, since a colour change alters no mesh or shape.
		umaData.isTextureDirty = true;
		umaData.Dirty();
	}

	public void SetHat(int index)
    {
		// Index 0 removes the hat in both branches. For colourable entries the picker is seeded
		// from the first overlay in snHat, or white (a new overlay's colour) when no hat is worn.
		Hat hat = hats[index];
		if (!hat.isColorable)
		{
            if (index == 0)
            {
				RemoveSlot(snHat);
			}
			else
            {
				SetSlot(snHat, hat.slotName);
				AddOverlay(snHat, hat.textureNames[0]);
			}

			umaData.isMeshDirty = true;
			umaData.isTextureDirty = true;
			umaData.isShapeDirty = true;
			umaData.Dirty();
			print("Set hat to " + hat.displayName);

		}
		else
		{
			UIManager.Instance.WindowManager.ShowColorSelectWindow(umaData.umaRecipe.GetSlot(snHat)?.GetOverlay(0).GetColor(0) ?? Color.white, delegate (Color color) {

				if (index == 0)
				{
					RemoveSlot(snHat);
				}
				else
				{
					SetSlot(snHat, hat.slotName);
					AddOverlay(snHat, hat.textureNames[0], color);
				}

				umaData.isMeshDirty = true;
				umaData.isTextureDirty = true;
				umaData.isShapeDirty = true;
				umaData.Dirty();
				print("Set hat to " + hat.displayName);
			});
		}
    }



	/*******************************/
	/* Dynamic Avatar Sliders */
	/*****************************/


	[Header("Sliders")]
	public Slider armWidth;
	public Slider forearmWidth;
	public Slider legSize;
	public Slider LowerMuscle;
	public Slider LowerWeight;
	public Slider Height;
	public Slider Waist;
	public Slider UpperMuscle;
	public Slider UpperWeight;
	public Slider HeadSize;
	float mass;

	/// <summary>
	/// Holds the recipe string most recently loaded or saved.
	/// </summary>
	string SaveString;

	/// <summary>
	/// These two fields debounce slider input. updateShapeAttrs sets them, and updateShape applies
	/// the sliders once valueUpdateRefreshRate seconds pass with no further change.
	/// </summary>
	bool dnaChanged;
	float lastChangeTime;
	public float valueUpdateRefreshRate = 1f;

	/// <summary>
	/// Copies the avatar's current DNA into the sliders, the reverse of SetBodyMass, then starts
	/// the polling loop. StartCoroutine is skipped on an inactive object, where Unity would not run
	/// it.
	/// </summary>
	void SetSlidersToDefault()
	{
		armWidth.value = umaDna.armWidth;
		forearmWidth.value = umaDna.forearmWidth;
		legSize.value = umaDna.legsSize;
		LowerMuscle.value = umaDna.lowerMuscle;
		LowerWeight.value = umaDna.lowerWeight;
		Height.value = umaDna.height;
		Waist.value = umaDna.waist;
		UpperMuscle.value = umaDna.upperMuscle;
		UpperWeight.value = umaDna.upperWeight;
		HeadSize.value = umaDna.headSize;

		if(gameObject.activeInHierarchy)
        {
			StartCoroutine(updateShape());

		}
	}

	/// <summary>
	/// Writes each slider into its humanoid DNA field. It does not mark the avatar dirty;
	/// updateShape does that afterwards.
	/// </summary>
	void SetBodyMass()
	{
		print("umaarmwidth= " + umaDna.armWidth + " myvalue= " + armWidth.value);
		umaDna.armWidth = armWidth.value;
		umaDna.forearmWidth = forearmWidth.value;
		umaDna.legsSize = legSize.value;
		umaDna.lowerMuscle = LowerMuscle.value;
		umaDna.lowerWeight = LowerWeight.value;
		umaDna.height = Height.value;
		umaDna.waist = Waist.value;
		umaDna.upperMuscle = UpperMuscle.value;
		umaDna.upperWeight = UpperWeight.value;
		umaDna.headSize = HeadSize.value;

	}

	/// <summary>
	/// Records only that a change happened and when; the DNA write itself waits for updateShape.
	/// </summary>
	public void updateShapeAttrs()
	{
		if (slotLibrary == null)
		{
			Debug.LogError("SlotLibrary not assigned to character customizer");
		}

		//If the character isnt in scene yet, leave it, else after a while clothes reset
		if (!characterReady)
			return;

		dnaChanged = true;
		lastChangeTime = Time.time;
	}
	/// <summary>
	/// Polls every frame until the coroutine is stopped. With valueUpdateRefreshRate 1 and a change
	/// at t = 10.0, the sliders are applied on the first frame after t = 11.0; a further change at
	/// t = 10.5 moves that to after 11.5. Only the shape flag is raised, as DNA changes proportions
	/// and not meshes or textures.
	/// </summary>
	IEnumerator updateShape()
	{
		while (true)
		{
			if (dnaChanged && Time.time > lastChangeTime + valueUpdateRefreshRate)
			{
				SetBodyMass();
				umaData.isShapeDirty = true;
				umaData.Dirty();
				dnaChanged = false;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Turns off root motion on the generated Animator and moves the direct children, not deeper
	/// descendants, to the local-player layer. characterReady is set last, so any updateShapeAttrs
	/// call made while the sliders are being filled is ignored.
	/// </summary>
	private void OnCharacterGenerated(GameObject generated)
	{
		generated.GetComponent<Animator>().applyRootMotion = false;

		foreach (Transform child in generated.transform)
		{
			child.gameObject.layer = GameManager.LAYER_LocalPlayer;
		}

		SetSlidersToDefault();
		characterReady = true;
	}


	/// <summary>
	/// Replaces the hands slot with a fresh MaleHands slot carrying one skin overlay. Its colour
	/// comes from the saved "skinTone" or, when none is saved, from SkinToneColor.
	/// </summary>
	void AddHands()
	{
		umaData.umaRecipe.slotDataList[snHands] = slotLibrary.InstantiateSlot("MaleHands");
		umaData.umaRecipe.slotDataList[snHands].AddOverlay(overlayLibrary.InstantiateOverlay("MaleBody01", Saver.GetColor("skinTone", SkinToneColor)));
	}
	/// <summary>
	/// Expects umaData to already equal umaDynamicAvatar.umaData with a sized slotDataList, as
	/// GenerateUMA arranges; the race is set through the parameter and the slots through the field.
	/// Slot 1 is left empty. Slot 5 is filled twice: the later SetSlot replaces MaleLegs with
	/// pantsSlot, so only the pants slot and its overlay remain.
	/// </summary>
	void CreateMale(UMADynamicAvatar umaDynamicAvatar)
	{
		UMAData.UMARecipe umaRecipe = umaDynamicAvatar.umaData.umaRecipe;
		umaRecipe.SetRace(raceLibrary.GetRace("HumanMale"));

		umaData.umaRecipe.slotDataList[0] = slotLibrary.InstantiateSlot("MaleEyes");
		umaData.umaRecipe.slotDataList[0].AddOverlay(overlayLibrary.InstantiateOverlay("EyeOverlay"));

		umaData.umaRecipe.slotDataList[2] = slotLibrary.InstantiateSlot("MaleFace");
		umaData.umaRecipe.slotDataList[2].AddOverlay(overlayLibrary.InstantiateOverlay("MaleHead02", SkinToneColor));

		umaData.umaRecipe.slotDataList[3] = slotLibrary.InstantiateSlot(sTorsoFull);
		umaData.umaRecipe.slotDataList[3].AddOverlay(overlayLibrary.InstantiateOverlay("MaleBody01", SkinToneColor));

		umaData.umaRecipe.slotDataList[4] = slotLibrary.InstantiateSlot("MaleHands");
		umaData.umaRecipe.slotDataList[4].AddOverlay(overlayLibrary.InstantiateOverlay("MaleBody01", SkinToneColor));

		umaData.umaRecipe.slotDataList[5] = slotLibrary.InstantiateSlot("MaleLegs");
		umaData.umaRecipe.slotDataList[5].AddOverlay(overlayLibrary.InstantiateOverlay("MaleBody01", SkinToneColor));

		umaData.umaRecipe.slotDataList[6] = slotLibrary.InstantiateSlot(shoesSlot);
		umaData.umaRecipe.slotDataList[6].AddOverlay(overlayLibrary.InstantiateOverlay(shoesOverlay, shoesDefaultColor));

		SetSlot(7, "HatRedBlack");
		AddOverlay(7, "HatRedBlack");

		SetSlot(5, pantsSlot);
		AddOverlay(5, pantsOverlay, pantsDefaultColor);
	}
	/// <summary>
	/// Appends to the slot's overlay list, so SetSlot must run first; on a null slot this throws.
	/// </summary>
	void AddOverlay(int slot, string overlayName)
	{
		umaData.umaRecipe.slotDataList[slot].AddOverlay(overlayLibrary.InstantiateOverlay(overlayName));
	}

	/// <summary>
	/// Same as above, tinting the new overlay with the given colour.
	/// </summary>
	void AddOverlay(int slot, string overlayName, Color color)
	{
		umaData.umaRecipe.slotDataList[slot].AddOverlay(overlayLibrary.InstantiateOverlay(overlayName, color));
	}


	void LinkOverlay(int slotNumber, int slotToLink)
	{
		umaData.umaRecipe.slotDataList[slotNumber].SetOverlayList(umaData.umaRecipe.slotDataList[slotToLink].GetOverlayList());
	}

	void RemoveOverlay(int slotNumber, string overlayName)
	{
		umaData.umaRecipe.slotDataList[slotNumber].RemoveOverlay(overlayName);
	}

	void ColorOverlay(int slotNumber, string overlayName, Color color)
	{
		// A slot the top removed (the hands under FULLSLEEVEWITHHANDS) has nothing to colour.
		umaData.umaRecipe.slotDataList[slotNumber]?.SetOverlayColor(color, overlayName);
	}

	/// <summary>
	/// Replaces the whole slot and drops its overlays, so callers add overlays afterwards. A
	/// missing slotLibrary is logged, and the next line then throws a NullReferenceException.
	/// </summary>
	void SetSlot(int slotnumber, string SlotName)
	{
		if (slotLibrary == null)
		{
			Debug.LogError("SlotLibrary not assigned to character customizer");
		}
		umaData.umaRecipe.slotDataList[slotnumber] = slotLibrary.InstantiateSlot(SlotName);
	}
	/// <summary>
	/// Leaves the entry null. ColorOverlay tolerates that, but AddOverlay on the slot throws until
	/// SetSlot refills it.
	/// </summary>
	void RemoveSlot(int slotNumber)
    {
		umaData.umaRecipe.slotDataList[slotNumber] = null;
	}

	public string rightHandBoneName;

	/// <summary>
	/// Set only by InstantiateCharacter; DeleteCharacter and Save act on these, not on objects from
	/// other GenerateUMA calls.
	/// </summary>
	GameObject tempCharacterGO;
	UMADynamicAvatar tempDynamicAvatar;


	/// <summary>
	/// Size of the slotDataList given to fresh recipes; every slot index used must stay below it.
	/// </summary>
	int numberOfSlots = 20;
	public void InstantiateCharacter()
	{
		// Falls back to the object tagged "characterposition". If no such object exists,
		// FindGameObjectWithTag returns null and .transform throws.
		if (parent == null)
		{
			parent = GameObject.FindGameObjectWithTag("characterposition").transform;
		}
		tempCharacterGO = GenerateUMA(parent);
		tempDynamicAvatar = tempCharacterGO.GetComponent<UMADynamicAvatar>();
	}
	public void DeleteCharacter()
    {
		if (tempCharacterGO != null)
		{
			Destroy(tempCharacterGO);
		}
	}



	public delegate void OnCharacterGeneratedDelegate(GameObject character);

	/// <summary>
	/// Builds a "MyUMA" child at the parent's local origin. The new UMADataEvent and its listener
	/// are attached before the recipe is loaded or built, so the handler is in place when the
	/// character is created.
	/// </summary>
	public GameObject GenerateUMA(Transform parent)
	{
		GameObject GO = new GameObject("MyUMA");
		GO.transform.parent = parent;
		GO.transform.localPosition = Vector3.zero;
		GO.transform.localRotation = Quaternion.identity;
		UMADynamicAvatar umaDynamicAvatar = GO.AddComponent<UMADynamicAvatar>();
		umaDynamicAvatar.animationController = animController;
		umaDynamicAvatar.CharacterCreated = new UMADataEvent();
		umaDynamicAvatar.CharacterCreated.AddListener((UMAData data) => {
			print("Character created");
			OnCharacterGenerated(GO);
		});


		// A stored recipe takes priority. umaData and umaDna are read only after Load has filled
		// the avatar.
		if (Saver.GetString("characterRecipe", string.Empty) != string.Empty)
		{
			Load(umaDynamicAvatar);
			umaData = umaDynamicAvatar.umaData;
			umaDna = umaData.umaRecipe.GetDna<UMADnaHumanoid>();
		}
		else
		{
			// Initialize must come first so that umaData exists. The slot array is then replaced
			// with 20 empty slots, the two DNA sets are added, and CreateMale fills the slots.
			// UpdateNewRace is called last, once the recipe is complete.
			umaDynamicAvatar.Initialize();
			umaData = umaDynamicAvatar.umaData;
			umaDynamicAvatar.umaGenerator = generator;
			umaData.umaGenerator = generator;
			umaData.umaRecipe.slotDataList = new SlotData[numberOfSlots];

			umaDna = new UMADnaHumanoid();
			umaTutorialDNA = new UMADnaTutorial();
			umaData.umaRecipe.AddDna(umaDna);
			umaData.umaRecipe.AddDna(umaTutorialDNA);

			CreateMale(umaDynamicAvatar);

			umaDynamicAvatar.UpdateNewRace();
		}

		return GO;
	}

	/// <summary>
	/// Same build as the one-argument overload. The CharacterCreated handler repeats
	/// OnCharacterGenerated's steps inline and then passes the object to onCharacterGenerated after
	/// characterReady is set.
	/// </summary>
	public GameObject GenerateUMA(Transform parent, OnCharacterGeneratedDelegate onCharacterGenerated)
	{
		GameObject GO = new GameObject("MyUMA");
		GO.transform.parent = parent;
		GO.transform.localPosition = Vector3.zero;
		GO.transform.localRotation = Quaternion.identity;
		UMADynamicAvatar umaDynamicAvatar = GO.AddComponent<UMADynamicAvatar>();
		umaDynamicAvatar.animationController = animController;

		umaDynamicAvatar.CharacterCreated = new UMADataEvent();
		umaDynamicAvatar.CharacterCreated.AddListener((UMAData data) => {
			print("Character created");
			GO.GetComponent<Animator>().applyRootMotion = false;

			foreach (Transform child in GO.transform)
			{
				child.gameObject.layer = GameManager.LAYER_LocalPlayer;
			}

			SetSlidersToDefault();
			characterReady = true;
			onCharacterGenerated(GO);
		});


		if (Saver.GetString("characterRecipe", string.Empty) != string.Empty)
        {
			Load(umaDynamicAvatar);
			umaData = umaDynamicAvatar.umaData;
			umaDna = umaData.umaRecipe.GetDna<UMADnaHumanoid>();
		}
        else
        {
			umaDynamicAvatar.Initialize();
			umaData = umaDynamicAvatar.umaData;
			umaDynamicAvatar.umaGenerator = generator;
			umaData.umaGenerator = generator;
			umaData.umaRecipe.slotDataList = new SlotData[numberOfSlots];

			umaDna = new UMADnaHumanoid();
			umaTutorialDNA = new UMADnaTutorial();
			umaData.umaRecipe.AddDna(umaDna);
			umaData.umaRecipe.AddDna(umaTutorialDNA);

			CreateMale(umaDynamicAvatar);

			umaDynamicAvatar.UpdateNewRace();
		}
		
		return GO;
	}

	[System.Serializable]
	public enum TopType
	{
		HALFSLEEVE,
		FULLSLEEVE,
		NONE,
		FULLSLEEVEWITHHANDS
	}

	/// <summary>
	/// Uses the given recipe instead of the stored one. It also moves the parent and the avatar
	/// object itself to the local-player layer, not only the avatar's children.
	/// </summary>
	public GameObject GenerateUMA(Transform parent, string recipe, OnCharacterGeneratedDelegate onCharacterGenerated)
	{

		GameObject GO = new GameObject("MyUMA");
		GO.transform.parent = parent;
		GO.transform.localPosition = Vector3.zero;
		GO.transform.localRotation = Quaternion.identity;
		UMADynamicAvatar umaDynamicAvatar = GO.AddComponent<UMADynamicAvatar>();
		umaDynamicAvatar.animationController = animController;

		umaDynamicAvatar.CharacterCreated = new UMADataEvent();
		umaDynamicAvatar.CharacterCreated.AddListener((UMAData data) => {
			print("Character created");
			GO.GetComponent<Animator>().applyRootMotion = false;
			parent.gameObject.layer = GameManager.LAYER_LocalPlayer;
			GO.gameObject.layer = GameManager.LAYER_LocalPlayer;

			foreach (Transform child in GO.transform)
			{
				child.gameObject.layer = GameManager.LAYER_LocalPlayer;
			}


			SetSlidersToDefault();
			characterReady = true;
			onCharacterGenerated(GO);
		});

		// Only an empty string selects the fresh male build.
		if (recipe != string.Empty)
		{
			Load(umaDynamicAvatar, recipe);
			umaData = umaDynamicAvatar.umaData;
			umaDna = umaData.umaRecipe.GetDna<UMADnaHumanoid>();
		}
		else
		{
			umaDynamicAvatar.Initialize();
			umaData = umaDynamicAvatar.umaData;
			umaDynamicAvatar.umaGenerator = generator;
			umaData.umaGenerator = generator;
			umaData.umaRecipe.slotDataList = new SlotData[numberOfSlots];

			umaDna = new UMADnaHumanoid();
			umaTutorialDNA = new UMADnaTutorial();
			umaData.umaRecipe.AddDna(umaDna);
			umaData.umaRecipe.AddDna(umaTutorialDNA);

			CreateMale(umaDynamicAvatar);

			umaDynamicAvatar.UpdateNewRace();
		}

		return GO;
	}
}
