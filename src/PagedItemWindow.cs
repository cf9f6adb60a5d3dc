/*
 * Pages through a list of cosmetics, showing up to m_itemsPerPage listings at a time. Each page
 * change destroys the old listings and previews. It then instantiates one prefab per item under
 * m_shopListingsRoot and gives each an icon rect and the shared preview render texture. It also
 * asks the preview manager to build a matching preview object. SetPreviewManager must be called
 * before any page is shown, because clearing and building both use the manager. Listing selection
 * goes to the preview manager, and submission is raised as OnSubmit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PagedItemWindow : MonoBehaviour {
    
	[SerializeField]
	protected GameObject m_cosmeticUIPrefab;

    protected CosmeticPreviewManager m_previewManager;

	/// <summary>
	/// Holds the listings of the current page only. ClearPage destroys them and empties this list.
	/// </summary>
	protected readonly List<ICosmeticPreviewer> m_uiCosmeticDisplays = new List<ICosmeticPreviewer>();
    private List<CharacterCosmetic> m_allCosmeticsToDisplay = new List<CharacterCosmetic>();

    [SerializeField]
    private int m_itemsPerPage = 8;
    private int m_pageIndex;
    private int m_pageCount;

    /// <summary>
    /// One icon rect per page slot. CreatePage reads m_listingUVs[i], so there must be at least
    /// m_itemsPerPage rects.
    /// </summary>
    [SerializeField]
    private Rect[] m_listingUVs =
    {
        new Rect(0, 3f / 4, 1f / 4, 1f / 4),
        new Rect(1f / 4, 2f / 4, 1f / 4, 1f / 4),
        new Rect(2f / 4, 3f / 4, 1f / 4, 1f / 4),
        new Rect(3f / 4, 2f / 4, 1f / 4, 1f / 4),
        new Rect(0, 1f / 4, 1f / 4, 1f / 4),
        new Rect(1f / 4, 0, 1f / 4, 1f / 4),
        new Rect(2f / 4, 1f / 4, 1f / 4, 1f / 4),
        new Rect(3f / 4, 0, 1f / 4, 1f / 4)
    };

	[SerializeField]
	protected Transform m_shopListingsRoot;

	[SerializeField]
	private PageProgressUI m_pageProgressUI;

	public event Action<CosmeticIdentifier> OnSubmit;

	/// <summary>
	/// Plays the unlock effect on every listing of the current page whose identifier equals
	/// cosmeticId. Listings on other pages are not created, so they are not affected.
	/// </summary>
	public void PlayEffectOnUIWithCosmetic(CosmeticIdentifier cosmeticId )
	{
		for (int i = 0; i < m_uiCosmeticDisplays.Count; i++)
		{
			if (m_uiCosmeticDisplays[i].GetCosmeticIdentifier().Equals(cosmeticId))
			{
				m_uiCosmeticDisplays[i].PlayUnlockEffect();
			}
		}
	}

    public void SetPreviewManager(CosmeticPreviewManager previewManager)
    {
        m_previewManager = previewManager;
    }

    protected void CreateCosmeticsUI(int index, CharacterCosmetic cosmetic, Rect iconRect)
    {
	    GameObject go = GameObject.Instantiate(m_cosmeticUIPrefab, m_shopListingsRoot, false);
	    ICosmeticPreviewer preview = go.GetComponent<ICosmeticPreviewer>();
	    preview.Setup(index, cosmetic, iconRect);
	    preview.SetRenderTexture(m_previewManager.PreviewRenderTexture);
	    preview.SetPagedItemWindow(this);
	    m_uiCosmeticDisplays.Add(preview);
    }

    public void SetCosmeticsToList(List<CharacterCosmetic> cosmetics)
    {
        m_allCosmeticsToDisplay = cosmetics;
        m_pageIndex = 0;
        // 17 cosmetics at 8 per page give 3 pages. An empty list gives 0.
        m_pageCount = Mathf.CeilToInt((float)m_allCosmeticsToDisplay.Count / m_itemsPerPage);
        ShowCurrentPage();
    }

    public void ClearPage()
    {
        m_previewManager.Hide();
        for (int i = 0; i < m_uiCosmeticDisplays.Count; i++)
        {
            m_uiCosmeticDisplays[i].Destroy();
        }
        m_uiCosmeticDisplays.Clear();
    }
    
    public void GoToPageContainingItem(CosmeticIdentifier cosmeticUID)
    {
	    CharacterCosmetic cosmetic = CosmeticsDatabase.Instance.GetCosmeticWithId(cosmeticUID);
	    if (!m_allCosmeticsToDisplay.Contains(cosmetic))
        {
	        m_pageIndex = 0;
            ShowCurrentPage();
        }
        // 17 / 8 is page 2. A missing cosmetic has IndexOf -1, and -1 / 8 is 0 in integer
        // division, so it ends on page 0.
        m_pageIndex = Mathf.FloorToInt(m_allCosmeticsToDisplay.IndexOf(cosmetic) / 8);
        ShowCurrentPage();
    }

    public void NextPage()
    {
        m_pageIndex++;
        ShowCurrentPage();
    }

    public void PreviousPage()
    {
        m_pageIndex--;
        ShowCurrentPage();
    }
    
    private void ShowCurrentPage()
    {
        ClearPage();
        
        // On page 2 with 8 per page and 17 items, this starts at 16 and takes Min(8, 1) = 1 item,
        // so the last page holds the remainder.
        int startIndex = m_pageIndex * m_itemsPerPage;
        int range = Mathf.Min(m_itemsPerPage, m_allCosmeticsToDisplay.Count - startIndex);
        List<CharacterCosmetic> displayedItems = m_allCosmeticsToDisplay.GetRange(startIndex, range);
        CreatePage(displayedItems);
        
        // ClearPage hid the preview manager, so it is shown again only after the new preview
        // objects exist.
        m_previewManager.Show();
        m_pageProgressUI.RefreshUI(m_pageIndex, m_pageCount);
    }

    private void CreatePage(List<CharacterCosmetic> cosmetics)
    {
	    for (int i = 0; i < cosmetics.Count; i++)
	    {
		    // The slot index i, not the item's position in the full list, goes to both the listing
		    // and its preview, so both share slot numbers from 0 up to the page size minus 1.
		    CreateCosmeticsUI(i, cosmetics[i], m_listingUVs[i]);
		    m_previewManager.CreatePreviewObject(cosmetics[i], i);
	    }
    }

    public void OnSelectListing(int index)
    {
        m_previewManager.ZoomPreview(index);
    }

    public void OnDeselectListing(int index)
    {
        m_previewManager.UnzoomPreview(index);
    }

    public void OnSubmitListing(CosmeticIdentifier uID)
    {
        OnSubmit?.Invoke(uID);
    }

    public void RefreshUI()
    {
        foreach (var cosmetic in m_uiCosmeticDisplays)
        {
            cosmetic.RefreshUI();
        }
    }

    /// <summary>
    /// Hides the listing images and cleans up the previews, but the listings stay in
    /// m_uiCosmeticDisplays until the next ClearPage.
    /// </summary>
    public void Cleanup()
    {
	    foreach (var cosmetic in m_uiCosmeticDisplays)
	    {
		    cosmetic.HideImage();
	    }
        m_previewManager.Cleanup();
    }
}
