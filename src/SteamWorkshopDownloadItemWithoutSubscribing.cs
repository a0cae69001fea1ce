/*
 * Downloads a Workshop item without subscribing to it. Start shows a loading popup and requests
 * the first page of the public item list. OnItemListLoaded hides that popup and offers the item
 * names in a dropdown. The chosen item is passed to Download and stored in m_itemBeingDownloaded.
 * LateUpdate then polls that stored item every frame and redraws a progress popup until the
 * progress reaches 1.
 */
using TorsaNex.Steam;
using TorsaNex.Steam.Data;
using TorsaNex.uMyGUI;
using UnityEngine;

public class SteamWorkshopDownloadItemWithoutSubscribing : MonoBehaviour
{
	/// <summary>
	/// Item whose progress LateUpdate reports; null means no download is being shown.
	/// </summary>
	private WorkshopItem m_itemBeingDownloaded = null;

	// Use this for initialization
	private void Start()
	{
		SteamWorkshopMain.Instance.IsDebugLogEnabled = true;

		uMyGUI_PopupManager.Instance.ShowPopup("loading");
		SteamWorkshopMain.Instance.Sorting = new WorkshopSortMode(EWorkshopSource.PUBLIC);
		SteamWorkshopMain.Instance.GetItemList(1, OnItemListLoaded);
	}

	private void OnItemListLoaded(WorkshopItemListEventArgs p_itemListArgs)
	{
		uMyGUI_PopupManager.Instance.HidePopup("loading");

		if (p_itemListArgs.IsError)
		{
			// On error the loading popup is already hidden, and no message is shown.
			return;
		}

		if (p_itemListArgs.ItemList.Items.Count > 0)
		{
			// The array indexes match ItemList.Items, so the dropdown's selected index maps back
			// to the same item.
			string[] entries = new string[p_itemListArgs.ItemList.Items.Count];
			for (int i = 0; i < entries.Length; i++)
			{
				entries[i] = p_itemListArgs.ItemList.Items[i].Name;
			}

			((uMyGUI_PopupDropdown)uMyGUI_PopupManager.Instance.ShowPopup("dropdown")).
				SetEntries(entries).
				SetOnSelected(delegate (int p_selectedIndex) { OnItemSelectedForDownload(p_itemListArgs.ItemList.Items[p_selectedIndex]); }).
				SetText("Select Item", "Select the item, which you want to download");
		}
		else
		{
			((uMyGUI_PopupText)uMyGUI_PopupManager.Instance.ShowPopup("text")).
				SetText("No Items Found", "Cannot find any items to download.").
				ShowButton("ok");
		}
	}

	private void OnItemSelectedForDownload(WorkshopItem p_item)
	{
		uMyGUI_PopupManager.Instance.HidePopup("dropdown");
		SteamWorkshopMain.Instance.Download(p_item);

		m_itemBeingDownloaded = p_item;
	}

	private void LateUpdate()
	{
		if (m_itemBeingDownloaded != null)
		{
			// Progress is treated as a fraction. Example: 0.376 shows as 38%.
			float progress = SteamWorkshopMain.Instance.GetDownloadProgress(m_itemBeingDownloaded);
			((uMyGUI_PopupText)uMyGUI_PopupManager.Instance.ShowPopup("text")).
				SetText("Downloading Item", m_itemBeingDownloaded.Name + " by " + m_itemBeingDownloaded.OwnerName + " " + Mathf.RoundToInt(progress * 100).ToString() + "%").
				ShowButton("ok");
			// Uses an exact comparison, so polling stops only at exactly 1.0; the last popup,
			// showing 100%, stays open with its ok button.
			if (progress == 1.0f)
			{
				m_itemBeingDownloaded = null;
			}
		}
	}
}
