// The Add-Ins page of the inventory HUD (InventoryHud.cs calls AddTo): the overlay with its buttons,
// the tile window and its tile prefab, the purchase, support, receipt validation and promo code
// dialogs, and the Advanced Ranks prompt (beside the HUD, as it shows while the HUD is closed).
// Everything clicks through the "InventoryCamera"; positions are local to the HUD root.
using UnityEngine;

public static class AddInsKit
{
	const string mCameraTag = "InventoryCamera";

	static Clickable3DObject Button(string name, GameObject parent, float x, float y, string caption, float w = 2.5f, float h = 0.8f)
	{
		GameObject go = Kit.Quad(name, parent, x, y, -0.1f, w, h);
		Clickable3DObject c = Kit.Add<Clickable3DObject>(go);
		c.m_CameraTag = mCameraTag;
		Kit.Text(name + " Caption", go, caption, 0, 0, -0.1f);
		return c;
	}

	public static void AddTo(GameObject hudRoot)
	{
		GameObject page = Kit.Obj("Add-Ins Overlay", hudRoot, 0, 0, -0.5f);
		AddInsOverlay overlay = Kit.Add<AddInsOverlay>(page);
		overlay.m_StoreMessage = Kit.Text("Store Message", page, "", 0, 5.5f);
		overlay.m_Button_Support = Button("Support", page, -7.5f, -6.5f, "Support");
		overlay.m_Button_Redeem = Button("Redeem", page, -4.5f, -6.5f, "Redeem Code");
		overlay.m_Button_Account = Button("Account", page, -1.5f, -6.5f, "Account");
		overlay.m_Button_ClearAddIns = Button("Clear Add-Ins", page, 1.5f, -6.5f, "Clear Add-Ins");

		// Two rows of five 2.2-unit tiles from the window's top-left corner.
		GameObject windowObject = Kit.Obj("Add-Ins Tile Window", page, 0, 1.5f, 0);
		Kit.Add<MeshRenderer>(windowObject).m_Size = new Vector3(12, 5, 1);
		AddInsTileWindow window = Kit.Add<AddInsTileWindow>(windowObject);
		window.m_CameraTag = mCameraTag;
		window.m_AddInsTile_Prefab = TilePrefab();

		BuildPurchaseDialog(hudRoot);
		BuildSupportDialog(hudRoot);
		BuildValidationDialog(hudRoot);
		BuildPromoCodeDialog(hudRoot);
		BuildAdvancedRankPrompt(hudRoot);
	}

	static AddInsTile TilePrefab()
	{
		GameObject prefab = Kit.Prefab("Add-In Tile");
		MeshRenderer background = Kit.Add<MeshRenderer>(prefab);
		background.m_Size = new Vector3(2.2f, 2.2f, 1);
		AddInsTile tile = Kit.Add<AddInsTile>(prefab);
		tile.m_BackgroundMesh = background;

		GameObject icon = Kit.Obj("Add-In Icon", prefab, 0, 0.2f, -0.05f);
		Kit.Add<MeshRenderer>(icon).m_Size = new Vector3(0.6f, 0.6f, 1);
		tile.m_AtlasSprite = Kit.Add<AtlasSprite>(icon);

		tile.m_Title = Kit.Text("Add-In Title", prefab, "", 0, 0.85f, -0.1f);
		tile.m_Price = Kit.Text("Add-In Price", prefab, "", 0, 0.5f, -0.1f);
		tile.m_StatusText = Kit.Text("Add-In Status", prefab, "", 0, -0.2f, -0.1f);
		tile.m_CountText = Kit.Text("Add-In Count", prefab, "", 0.7f, -0.2f, -0.1f);

		tile.m_Button_BuyBG = Kit.Obj("Buy Background", prefab, -0.5f, -0.7f, -0.1f);
		tile.m_Button_Buy = Button("Buy", tile.m_Button_BuyBG, 0, 0, "Buy", 0.9f, 0.5f);
		tile.m_Button_UseBG = Kit.Obj("Use Background", prefab, 0.5f, -0.7f, -0.1f);
		tile.m_Button_Use = Button("Use", tile.m_Button_UseBG, 0, 0, "Use", 0.9f, 0.5f);
		return tile;
	}

	static void BuildPurchaseDialog(GameObject hudRoot)
	{
		GameObject go = Kit.Obj("Add-In Purchase Dialog", hudRoot, 0, 0, -2);
		AddInPurchaseDialog dialog = Kit.Add<AddInPurchaseDialog>(go);
		dialog.m_Title = Kit.Text("Purchase Title", go, "", 0, -2);
		dialog.m_Details = Kit.Text("Purchase Details", go, "", 0, -2.6f);
		dialog.m_Note = Kit.Text("Purchase Note", go, "", 0, -3.2f);
		dialog.m_Price = Kit.Text("Purchase Price", go, "", 0, -3.8f);
		dialog.m_Button_Buy = Button("Purchase", go, -2, -4.7f, "Buy");
		dialog.m_Button_Cancel = Button("Purchase Cancel", go, 2, -4.7f, "Cancel");
	}

	static void BuildSupportDialog(GameObject hudRoot)
	{
		GameObject go = Kit.Obj("Add-Ins Support Dialog", hudRoot, 0, 0, -2);
		AddInsSupportDialog dialog = Kit.Add<AddInsSupportDialog>(go);
		dialog.m_Caption = Kit.Text("Support Caption", go, "", 0, -2.5f);
		dialog.m_IIDText = Kit.Text("Support IID", go, "", 0, -3.5f);
		dialog.m_Button_Restore = Button("Restore", go, -3, -4.7f, "Restore");
		dialog.m_Button_Contact = Button("Contact", go, 0, -4.7f, "Contact");
		dialog.m_Button_Close = Button("Support Close", go, 3, -4.7f, "Close");
	}

	static void BuildValidationDialog(GameObject hudRoot)
	{
		GameObject go = Kit.Obj("StoreKit Validation Dialog", hudRoot, 0, -3, -2);
		StoreKitValidationDialog dialog = Kit.Add<StoreKitValidationDialog>(go);
		dialog.m_Caption = Kit.Text("Validation Caption", go, "");
	}

	static void BuildPromoCodeDialog(GameObject hudRoot)
	{
		GameObject go = Kit.Obj("Promo Code Dialog", hudRoot, 0, 0, -2);
		InputPromoCodeDialog dialog = Kit.Add<InputPromoCodeDialog>(go);
		dialog.m_Caption = Kit.Text("Promo Caption", go, "", 0, -2.5f);
		dialog.m_CodeButton = Button("Promo Code", go, 0, -3.5f, "", 5, 0.8f);
		dialog.m_CodeField = Kit.Add<InputField>(dialog.m_CodeButton.gameObject);
		dialog.m_CodeField.m_MaxLength = 20;
		dialog.m_Button_OK = Button("Promo OK", go, -2, -4.7f, "OK");
		dialog.m_Button_Cancel = Button("Promo Cancel", go, 2, -4.7f, "Cancel");
	}

	static void BuildAdvancedRankPrompt(GameObject hudRoot)
	{
		Vector3 p = hudRoot.transform.position;
		GameObject go = Kit.Obj("Advanced Rank Prompt", null, p.x, p.y, p.z - 3);
		AdvancedRankPrompt prompt = Kit.Add<AdvancedRankPrompt>(go);
		prompt.m_Caption = Kit.Text("Advanced Rank Caption", go, "", 0, 2);
		prompt.m_Button_AddIns = Button("Advanced Rank Add-Ins", go, -2, 0, "Add-Ins");
		prompt.m_Button_Close = Button("Advanced Rank Close", go, 2, 0, "Close");
	}
}
