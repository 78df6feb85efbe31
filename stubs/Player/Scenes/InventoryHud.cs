// The inventory HUD of the "MissionMap" and "GlobalMission" scenes (the pause/config menu): the header
// buttons, Done and Help, the shop page (buy and sell windows, filters, quantity slider), the equip page
// (inventory window, three weapon sets of mod windows, the set check boxes, the binder windows), the
// stats page (attribute rows), the menu page (controls, options, graphics, mission, exit prompt), the
// confirmation prompt and the Add-Ins page (AddInsKit). Its own camera is tagged "InventoryCamera" and
// sees the same view as the main camera; everything of the HUD clicks through it. The overlays start
// active (their mSelf is set in Start) and InventoryHUD_BG hides the HUD on its first Update.
using UnityEngine;

/// <summary>
/// Builds the whole HUD in code through Kit. Build creates the background and its orthographic
/// camera, then hands that root to the page builders. The quantity slider, a help dialog, a
/// scrolling-text manager and an event caption follow; each of the last three is made only when the
/// scene lacks one. The Add-Ins page is added last. The small helpers give every clickable part,
/// scroll bar and window the shared camera tag.
/// </summary>
public static class InventoryHud
{
	const string mCameraTag = "InventoryCamera";

	static Clickable3DObject Button(string name, GameObject parent, float x, float y, string caption, float w = 2.2f, float h = 0.8f)
	{
		GameObject go = Kit.Quad(name, parent, x, y, -0.1f, w, h);
		Clickable3DObject c = Kit.Add<Clickable3DObject>(go);
		c.m_CameraTag = mCameraTag;
		if (caption != null)
			Kit.Text(name + " Caption", go, caption, 0, 0, -0.1f);
		return c;
	}

	static HoldableButton Holdable(string name, GameObject parent, float x, float y, string caption, float w = 2.2f)
	{
		return Kit.Add<HoldableButton>(Button(name, parent, x, y, caption, w).gameObject);
	}

	static Clickable3DCheckbox Checkbox(string name, GameObject parent, float x, float y, string caption)
	{
		Clickable3DObject c = Button(name, parent, x, y, caption, 1.6f, 0.6f);
		Clickable3DCheckbox box = Kit.Add<Clickable3DCheckbox>(c.gameObject);
		box.m_MaterialChecked = Kit.Mat("Checked");
		box.m_MaterialUnchecked = Kit.Mat("Unchecked");
		return box;
	}

	static Clickable3DCheckbox[] Pair(string name, GameObject parent, float x, float y, string on, string off)
	{
		Clickable3DCheckbox a = Checkbox(name + " " + on, parent, x, y, on);
		Clickable3DCheckbox b = Checkbox(name + " " + off, parent, x + 2, y, off);
		a.m_Siblings = new[] { b };
		b.m_Siblings = new[] { a };
		return new[] { a, b };
	}

	/// <summary>A track of w x h with its button; arrows (up/left and down/right) when named.</summary>
	static ScrollBar Scroll(string name, GameObject parent, float x, float y, float w, float h, bool horizontal, string up = null, string down = null)
	{
		GameObject go = Kit.Obj(name, parent, x, y, 0);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(w, h, 1);
		ScrollBar bar = Kit.Add<ScrollBar>(go);
		bar.m_CameraTag = mCameraTag;
		bar.m_ScrollDirection = horizontal ? ScrollBar.ScrollDirection.Horizontal : ScrollBar.ScrollDirection.Vertical;
		GameObject knob = Kit.Obj(name + " Button", go, 0, 0, -0.05f);
		Kit.Add<MeshRenderer>(knob).m_Size = horizontal ? new Vector3(0.5f, h, 1) : new Vector3(w, 0.5f, 1);
		Kit.Add<ScrollBarButton>(knob);
		if (up != null)
			bar.m_UpArrow = Button(up, go, horizontal ? -w / 2 - 0.4f : 0, horizontal ? 0 : h / 2 + 0.4f, null, 0.6f, 0.6f);
		if (down != null)
			bar.m_DownArrow = Button(down, go, horizontal ? w / 2 + 0.4f : 0, horizontal ? 0 : -h / 2 - 0.4f, null, 0.6f, 0.6f);
		return bar;
	}

	static AtlasSprite Icon(string name, GameObject parent, float x, float y, float z, float size)
	{
		GameObject go = Kit.Obj(name, parent, x, y, z);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(size, size, 1);
		return Kit.Add<AtlasSprite>(go);
	}

	static AnimateVisibility Hilite(string name, GameObject parent, float w, float h)
	{
		GameObject go = Kit.Obj(name, parent, 0, 0, -0.02f);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(w, h, 1);
		return Kit.Add<AnimateVisibility>(go);
	}

	public static void Build()
	{
		GameObject hud = Kit.Obj("InventoryHUD_BG", null, 0, 0, -5);
		Kit.Add<MeshRenderer>(hud).m_Size = new Vector3(26, 20, 1);
		Camera camera = Kit.Add<Camera>(Kit.Obj("Inventory Camera", hud, 0, 0, -5));
		camera.gameObject.m_Tag = mCameraTag;
		camera.m_Orthographic = true;
		camera.m_OrthographicSize = 10;

		InventoryHUD_BG bg = Kit.Add<InventoryHUD_BG>(hud);
		// What the scene stores: the HUD hides itself on its first Update as if closed from there.
		bg.m_MenuSource = Object.FindObjectOfType(typeof(MissionMap)) != null ? InventoryHUD_BG.MenuSource.MissionMap : InventoryHUD_BG.MenuSource.Pregame;
		// InventoryHUD_BG.ButtonElements order; the captions are the page names.
		bg.m_ScreenButtons = new[]
		{
			Holdable("MENU", hud, -10, 8.5f, "MENU"),
			Holdable("EQUIP", hud, -5, 8.5f, "EQUIP"),
			Holdable("SHOP", hud, 0, 8.5f, "SHOP"),
			Holdable("STATS", hud, 5, 8.5f, "STATS"),
			Holdable("ADD-INS", hud, 10, 8.5f, "ADD-INS"),
		};
		bg.m_Done = Button("Done", hud, 11.5f, 7, "Done");
		bg.m_Help = Button("Help", hud, 11.5f, 5.8f, "Help");
		bg.m_Gold = Kit.Text("HUD Gold", hud, "", -4, 9.6f);
		bg.m_AttributePoints = Kit.Text("HUD Attribute Points", hud, "", 4, 9.6f);
		bg.m_ConfirmationPrompt = BuildConfirmationPrompt(hud);

		BuildShop(hud);
		BuildEquip(hud);
		BuildStats(hud);
		BuildMenu(hud);

		GameObject slider = Kit.Obj("Quantity Slider", hud, 0, 0, -3);
		Kit.Add<MeshRenderer>(slider).m_Size = new Vector3(10, 5, 1);
		QuantitySlider quantity = Kit.Add<QuantitySlider>(slider);
		quantity.m_ScrollBar = Scroll("Quantity Bar", slider, 0, -0.5f, 6, 0.6f, true, "Quantity Less", "Quantity More");
		quantity.m_ActionText = Kit.Text("Quantity Action", slider, "", 0, 2);
		quantity.m_TitleText = Kit.Text("Quantity Title", slider, "", 0, 1.3f);
		quantity.m_QuantityText = Kit.Text("Quantity Count", slider, "", -2, 0.5f);
		quantity.m_CostText = Kit.Text("Quantity Cost", slider, "", 2, 0.5f);
		quantity.m_Icon = Icon("Quantity Icon", slider, -4, 1.3f, -0.05f, 1).renderer as MeshRenderer;
		quantity.m_Button_Ok = Button("Quantity OK", slider, -2, -1.8f, "OK");
		quantity.m_Button_Cancel = Button("Quantity Cancel", slider, 2, -1.8f, "Cancel");

		if (Object.FindObjectOfType(typeof(HelpDialog)) == null)
			BuildHelpDialog();
		// The slider colours its texts through the scene's ScrollingTextManager.
		if (Object.FindObjectOfType(typeof(ScrollingTextManager)) == null)
		{
			ScrollingTextManager texts = Kit.Add<ScrollingTextManager>(Kit.Obj("Scrolling Texts"));
			GameObject prefab = Kit.Prefab("ScrollingText");
			Kit.Add<MeshRenderer>(prefab);
			Kit.Add<TextMesh>(prefab);
			texts.m_ScrollingTextPrefab = Kit.Add<ScrollingText>(prefab);
			texts.m_ColorMaterials = new[] { Kit.Mat("White"), Kit.Mat("Red"), Kit.Mat("Green"), Kit.Mat("Yellow"), Kit.Mat("Cyan") };
		}
		if (Object.FindObjectOfType(typeof(EventCaption)) == null)
		{
			GameObject caption = Kit.Obj("Event Caption", null, 0, 3, -8);
			Kit.Add<EventCaption>(caption);
			Kit.Text("Event Caption Text", caption, "");
		}

		AddInsKit.AddTo(hud);
	}

	static ConfirmationPrompt BuildConfirmationPrompt(GameObject hud)
	{
		GameObject go = Kit.Obj("Confirmation Prompt", hud, 0, 0, -3.5f);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(12, 5, 1);
		ConfirmationPrompt prompt = Kit.Add<ConfirmationPrompt>(go);
		prompt.m_Caption = Kit.Text("Confirmation Caption", go, "", 0, 1);
		prompt.m_ButtonYes = Button("Confirm Yes", go, -2, -1.5f, "Yes");
		prompt.m_ButtonNo = Button("Confirm No", go, 2, -1.5f, "No");
		return prompt;
	}

	static void BuildHelpDialog()
	{
		GameObject help = Kit.Obj("Help Dialog", null, 0, 0, -8.5f);
		HelpDialog dialog = Kit.Add<HelpDialog>(help);
		dialog.m_Title = Kit.Text("Help Title", help, "", 0, 6);
		dialog.m_Caption = Kit.Add<TypingText>(Kit.Text("Help Text", help, "", 0, 2).gameObject);
		dialog.m_PageText = Kit.Text("Help Page", help, "", 0, -4);
		dialog.m_PrevButton = Button("Help Prev", help, -3, -5.5f, "Prev");
		dialog.m_OkButton = Button("Help Next", help, 3, -5.5f, "Next");
		dialog.m_CloseButton = Button("Help Close", help, 8, 6, "Close");
	}

	// ---- shop and equip ----

	static StoreWindowItem ItemPrefab()
	{
		GameObject prefab = Kit.Prefab("Store Item");
		StoreWindowItem item = Kit.Add<StoreWindowItem>(prefab);
		MeshRenderer background = Kit.Add<MeshRenderer>(prefab);
		background.m_Size = new Vector3(6, 0.9f, 1);
		item.m_BackgroundMesh = background;
		item.m_CameraTag = mCameraTag;
		item.m_IconMesh = Icon("Item Icon", prefab, -2.6f, 0, -0.05f, 0.7f).renderer as MeshRenderer;
		item.m_TitleText = Kit.Text("Item Title", prefab, "", -1, 0.2f, -0.05f);
		item.m_TypeText = Kit.Text("Item Type", prefab, "", -1, -0.2f, -0.05f);
		item.m_DetailText = Kit.Text("Item Details", prefab, "", 1, 0, -0.05f);
		item.m_CountText = Kit.Text("Item Count", prefab, "", 2.3f, 0.2f, -0.05f);
		item.m_PriceText = Kit.Text("Item Price", prefab, "", 2.3f, -0.2f, -0.05f);
		return item;
	}

	static ItemCoverOverlay CoverOverlay(string name, GameObject page, float x, float y, float w, float h)
	{
		GameObject go = Kit.Obj(name, page, x, y, 0.5f);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(w, h, 1);
		ItemCoverOverlay cover = Kit.Add<ItemCoverOverlay>(go);

		GameObject prefab = Kit.Prefab(name + " Drag Icon");
		Kit.Add<MeshRenderer>(prefab).m_Size = new Vector3(0.8f, 0.8f, 1);
		Kit.Add<AtlasSprite>(prefab);
		StoreWindowItemDragable drag = Kit.Add<StoreWindowItemDragable>(prefab);
		drag.m_CameraTag = mCameraTag;
		drag.m_CompoundIconMesh1 = Icon("Drag Compound 1", prefab, -0.2f, -0.2f, -0.05f, 0.3f).renderer as MeshRenderer;
		drag.m_CompoundIconMesh2 = Icon("Drag Compound 2", prefab, 0.2f, -0.2f, -0.05f, 0.3f).renderer as MeshRenderer;
		cover.m_DragablePrefab = drag;
		return cover;
	}

	static StoreWindow Window(string name, GameObject page, StoreWindow.WindowAction action, float x, float y, ItemCoverOverlay cover, StoreWindowItem itemPrefab)
	{
		GameObject go = Kit.Obj(name, page, x, y, 0);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(7, 12, 1);
		StoreWindow window = Kit.Add<StoreWindow>(go);
		window.m_WindowAction = action;
		window.m_ItemPrefab = itemPrefab;
		window.m_ItemCoverOverlay = cover;
		window.m_CameraTag = mCameraTag;
		window.m_TargetHiliteBorder = Hilite(name + " Hilite", go, 7, 12);
		Scroll(name + " Scroll", go, 3.8f, 0, 0.5f, 11, false, name + " Up", name + " Down");
		return window;
	}

	static void BuildShop(GameObject hud)
	{
		GameObject page = Kit.Obj("Shop Page", hud, 0, 0, -0.5f);
		InventoryOverlay overlay = Kit.Add<InventoryOverlay>(page);
		StoreWindowItem itemPrefab = ItemPrefab();
		ItemCoverOverlay cover = CoverOverlay("Shop Cover", page, -1, -0.5f, 20, 14);
		overlay.m_Buy = Window("Buy Window", page, StoreWindow.WindowAction.Buy, -6, -0.5f, cover, itemPrefab);
		overlay.m_Sell = Window("Sell Window", page, StoreWindow.WindowAction.Sell, 4, -0.5f, cover, itemPrefab);
		overlay.m_BuyGold = Button("Buy Gold", page, 10, -8, "Buy Gold");
		// StoreWindow.StoreItemSubCategory order
		string[] filters = { "Single Use", "Weapons", "Enhancers", "Boosters", "Specials" };
		overlay.m_FilterCheckboxes = new Clickable3DCheckbox[filters.Length];
		for (int i = 0; i < filters.Length; i++)
			overlay.m_FilterCheckboxes[i] = Checkbox("Filter " + filters[i], page, -10 + 2.5f * i, -8, filters[i]);
	}

	static void BuildEquip(GameObject hud)
	{
		GameObject page = Kit.Obj("Equip Page", hud, 0, 0, -0.5f);
		EquipOverlay overlay = Kit.Add<EquipOverlay>(page);
		ItemCoverOverlay cover = CoverOverlay("Equip Cover", page, -1, -0.5f, 22, 14);
		overlay.m_Equip = Window("Equip Window", page, StoreWindow.WindowAction.Equip, -8, -0.5f, cover, ItemPrefab());

		// Three rows of sets, one column a ModCategory; slots are stacked icons in the column.
		GameObject sets = Kit.Obj("Modifier Sets", page, 0, 0, 0);
		int[] slots = { 3, 1, 1, 2, 1 };
		int[] icons = { 3, 5, 1, 2, 1 };
		for (int s = 0; s < 3; s++)
		{
			float y = 4 - 4.2f * s;
			CheckBox check = Kit.Add<CheckBox>(Button("Set " + (s + 1), sets, -2.5f, y, "Set " + (s + 1), 1.4f, 1).gameObject);
			check.m_WeaponSet = (WeaponModWindow.WeaponSet)s;
			check.m_MaterialChecked = Kit.Mat("Checked");
			check.m_MaterialUnchecked = Kit.Mat("Unchecked");
			for (int c = 0; c < (int)WeaponModWindow.ModCategory.Length; c++)
			{
				string name = "Set " + (s + 1) + " " + (WeaponModWindow.ModCategory)c;
				GameObject go = Kit.Obj(name, sets, 0 + 2.4f * c, y, 0);
				Kit.Add<MeshRenderer>(go).m_Size = new Vector3(2.2f, 3.8f, 1);
				WeaponModWindow window = Kit.Add<WeaponModWindow>(go);
				window.m_WeaponSet = (WeaponModWindow.WeaponSet)s;
				window.m_ModCategory = (WeaponModWindow.ModCategory)c;
				window.m_Slots = slots[c];
				window.m_CameraTag = mCameraTag;
				window.m_ItemCoverOverlay = cover;
				window.m_TargetHiliteBorder = Hilite(name + " Hilite", go, 2.2f, 3.8f);
				Kit.Text(name + " Caption", go, ((WeaponModWindow.ModCategory)c).ToString(), 0, 1.6f, -0.05f);
				GameObject itemObject = Kit.Obj(name + " Slots", go, 0, 0, -0.05f);
				WeaponModWindowItem item = Kit.Add<WeaponModWindowItem>(itemObject);
				item.m_SlotIcons = new MeshRenderer[icons[c]];
				for (int i = 0; i < icons[c]; i++)
				{
					AtlasSprite icon = Icon(name + " Slot " + (i + 1), itemObject, -0.4f, 1.1f - 0.6f * i, 0, 0.5f);
					Kit.Text(name + " Slot " + (i + 1) + " Count", icon.gameObject, "", 0.7f, 0, -0.05f);
					item.m_SlotIcons[i] = icon.renderer as MeshRenderer;
				}
			}
		}

		// One binder window per CompoundEnhancerWindow.BinderType, over the sets while open.
		for (int b = 0; b < (int)CompoundEnhancerWindow.BinderType.Length; b++)
		{
			CompoundEnhancerWindow.BinderType type = (CompoundEnhancerWindow.BinderType)b;
			GameObject go = Kit.Obj(type + " Binder", page, 5, 0, -0.2f);
			Kit.Add<MeshRenderer>(go).m_Size = new Vector3(12, 8, 1);
			CompoundEnhancerWindow window = Kit.Add<CompoundEnhancerWindow>(go);
			window.m_BinderType = type;
			window.m_CameraTag = mCameraTag;
			window.m_ModifierSetParent = sets;
			window.m_ItemCoverOverlay = cover;
			window.m_CloseButton = Button(type + " Binder Close", go, 5, 3.3f, "Close", 1.5f);
			Kit.Text(type + " Binder Caption", go, type + " Binder", 0, 3.3f, -0.05f);
			window.m_CompoundIconMeshes = new MeshRenderer[b + 2];
			for (int i = 0; i < b + 2; i++)
			{
				AtlasSprite icon = Icon(type + " Binder Slot " + (i + 1), go, -4.5f + 2.2f * i, 0, -0.05f, 1.5f);
				Kit.Text(type + " Binder Slot " + (i + 1) + " Count", icon.gameObject, "", 0, -1.1f, -0.05f);
				Hilite(type + " Binder Slot " + (i + 1) + " Hilite", icon.gameObject, 1.6f, 1.6f);
				window.m_CompoundIconMeshes[i] = icon.renderer as MeshRenderer;
			}
		}
	}

	// ---- stats ----

	static void BuildStats(GameObject hud)
	{
		GameObject page = Kit.Obj("Stats Page", hud, 0, 0, -0.5f);
		StatsOverlay overlay = Kit.Add<StatsOverlay>(page);
		overlay.m_Level = Kit.Text("Stats Level", page, "", -8, 6.5f);
		overlay.m_ExperienceCurrent = Kit.Text("Stats Experience", page, "", -2, 6.5f);
		overlay.m_AttributePoints = Kit.Text("Stats Points", page, "", 5, 6.5f);
		overlay.m_ResetPoints = Button("Reset Points", page, 9, -8, "Reset Points", 3);

		GameObject blockPrefab = Kit.Prefab("Attribute Block");
		AttributeLineBlock block = Kit.Add<AttributeLineBlock>(blockPrefab);
		block.m_ForeGroundMesh = Kit.Add<MeshRenderer>(blockPrefab);
		block.m_ForeGroundMesh.m_Size = new Vector3(0.5f, 0.5f, 1);
		block.m_Materials = new[] { Kit.Mat("Empty"), Kit.Mat("Filled"), Kit.Mat("Temp"), Kit.Mat("Default") };

		// AttributeLineBlockRow.AttributeType order
		string[] names = { "Health", "Shields", "Fortune", "Barter", "Gunners", "Armor" };
		for (int r = 0; r < names.Length; r++)
		{
			GameObject buttonPrefab = Kit.Prefab(names[r] + " Button");
			MeshRenderer mesh = Kit.Add<MeshRenderer>(buttonPrefab);
			mesh.m_Size = new Vector3(0.6f, 0.6f, 1);
			Kit.Add<Clickable3DObject>(buttonPrefab).m_CameraTag = mCameraTag;
			Kit.Add<AnimateScale>(buttonPrefab);
			AttributeLineBlock_Button button = Kit.Add<AttributeLineBlock_Button>(buttonPrefab);
			button.m_ForeGroundMesh = mesh;
			button.m_Materials = new[] { Kit.Mat("Add"), Kit.Mat("Subtract"), Kit.Mat("AddDisabled"), Kit.Mat("SubtractDisabled") };

			GameObject go = Kit.Obj(names[r] + " Row", page, -11, 5 - 2 * r, 0);
			Kit.Text(names[r] + " Row Caption", go, names[r], -0.5f, 0.5f);
			AttributeLineBlockRow row = Kit.Add<AttributeLineBlockRow>(go);
			row.m_AttributeType = (AttributeLineBlockRow.AttributeType)r;
			row.m_Prefab = block;
			row.m_ButtonPrefab = button;
		}
	}

	// ---- menu ----

	static void BuildMenu(GameObject hud)
	{
		GameObject page = Kit.Obj("Menu Page", hud, 0, 0, -0.5f);
		MenuOverlay overlay = Kit.Add<MenuOverlay>(page);
		overlay.m_MainButtons = new[]
		{
			Holdable("Controls", page, -9, 6.5f, "Controls"),
			Holdable("Options", page, -9, 5.3f, "Options"),
			Holdable("Graphics", page, -9, 4.1f, "Graphics"),
			Holdable("Mission", page, -9, 2.9f, "Mission"),
		};

		GameObject controlsObject = Kit.Obj("Controls Page", page);
		ControlType controls = Kit.Add<ControlType>(controlsObject);
		controls.m_MainButtons = new[]
		{
			Holdable("Touch", controlsObject, -4, 6.5f, "Touch"),
			Holdable("Swipe", controlsObject, -1.5f, 6.5f, "Swipe"),
			Holdable("Stick", controlsObject, 1, 6.5f, "Stick"),
			Holdable("Tilt", controlsObject, 3.5f, 6.5f, "Tilt"),
		};
		controls.m_DescriptionText = Kit.Text("Controls Description", controlsObject, "", 1, 4);
		controls.m_SensitivityScrollbar = Scroll("Move Speed", controlsObject, 1, 1, 6, 0.6f, true);
		controls.m_SensitivityText = Kit.Text("Move Speed Value", controlsObject, "", 5.5f, 1);
		controls.m_Orientation_Text = Kit.Text("Tilt Center", controlsObject, "", -2, -1.5f);
		controls.m_OrientationCaption_Text = Kit.Text("Tilt Caption", controlsObject, "", -2, -2.3f);
		controls.m_Calibrate = Holdable("Calibrate", controlsObject, 3, -1.5f, "Calibrate");
		controls.m_InvertForwardCheckbox = Checkbox("Invert Forward", controlsObject, 1, -4, "Invert");

		GameObject optionsObject = Kit.Obj("Options Page", page);
		OptionsMenu options = Kit.Add<OptionsMenu>(optionsObject);
		Clickable3DCheckbox[] layout = Pair("Item Layout", optionsObject, -3, 6.5f, "Vertical", "Horizontal");
		options.m_ItemLayout_Vertical = layout[0];
		options.m_ItemLayout_Horizontal = layout[1];
		Clickable3DCheckbox[] sound = Pair("Sound", optionsObject, -3, 5, "On", "Off");
		options.m_Sound_On = sound[0];
		options.m_Sound_Off = sound[1];
		Clickable3DCheckbox[] captions = Pair("Damage Captions", optionsObject, -3, 3.5f, "On", "Off");
		options.m_DamageCaption_On = captions[0];
		options.m_DamageCaption_Off = captions[1];
		options.m_MusicVolume = Scroll("Music Volume", optionsObject, 1, 1.5f, 6, 0.6f, true);
		options.m_MusicVolumeValue = Kit.Text("Music Volume Value", optionsObject, "", 5.5f, 1.5f);
		options.m_SoundVolume = Scroll("Sound Volume", optionsObject, 1, 0, 6, 0.6f, true);
		options.m_SoundVolumeValue = Kit.Text("Sound Volume Value", optionsObject, "", 5.5f, 0);

		GameObject graphicsObject = Kit.Obj("Graphics Page", page);
		GraphicsType graphics = Kit.Add<GraphicsType>(graphicsObject);
		graphics.m_MainButtons = new[]
		{
			Holdable("Fastest", graphicsObject, -4, 6.5f, "Fastest"),
			Holdable("Normal", graphicsObject, -1.5f, 6.5f, "Normal"),
			Holdable("High Res", graphicsObject, 1, 6.5f, "High Res"),
		};
		graphics.m_DescriptionText = Kit.Text("Graphics Description", graphicsObject, "", 1, 3);
		graphics.m_ApplyingMessage = Kit.Text("Applying", graphicsObject, "Applying...", 1, -2).gameObject;

		GameObject missionObject = Kit.Obj("Mission Page", page);
		MissionMenu mission = Kit.Add<MissionMenu>(missionObject);
		mission.m_Restart = Button("Restart", missionObject, -4, 6.5f, "Restart");
		mission.m_Checkpoint = Button("Checkpoint", missionObject, -1.5f, 6.5f, "Checkpoint");
		mission.m_Exit = Button("Exit Mission", missionObject, 1, 6.5f, "Exit");
		mission.m_CenterBox = Kit.Obj("Mission Box", missionObject, 1, 2);
		mission.m_CenterBoxHeading = Kit.Text("Mission Heading", mission.m_CenterBox, "", 0, 2);
		for (MissionMapStarRow.RowType type = 0; type < MissionMapStarRow.RowType.Length; type++)
		{
			GameObject rowObject = Kit.Obj(type + " Menu Row", mission.m_CenterBox, 0, -(int)type);
			MenuStarRow row = Kit.Add<MenuStarRow>(rowObject);
			row.m_RowType = type;
			row.m_Text = Kit.Text(type + " Menu Row Text", rowObject, "", -1, 0);
			row.m_Stars = new MeshRenderer[3];
			for (int s = 0; s < 3; s++)
				row.m_Stars[s] = Icon(type + " Menu Star " + (s + 1), rowObject, 2 + 0.5f * s, 0, 0, 0.4f).renderer as MeshRenderer;
		}

		GameObject exitObject = Kit.Obj("Exit Prompt", page, 0, 0, -1);
		ExitPrompt exit = Kit.Add<ExitPrompt>(exitObject);
		Kit.Text("Exit Prompt Caption", exitObject, "Leave the mission?", 0, 1);
		exit.m_Confirm = Button("Exit Yes", exitObject, -2, -1, "Yes");
		exit.m_Abort = Button("Exit No", exitObject, 2, -1, "No");
	}
}
