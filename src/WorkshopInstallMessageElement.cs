/*
 * Shows one mod-install result as a short popup: the item's title, its preview image or a default
 * one, and a success or failure icon and tint. Show marks the element used and, if a preview
 * download is still pending, waits up to three seconds for it. The element then scales in, holds,
 * scales out and deactivates, after which Used reports it free again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WorkshopInstallMessageElement : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup m_canvasGroup;

	[SerializeField]
	private Text m_text;

	[SerializeField]
	private RawImage m_previewImage;

	[SerializeField]
	private RectTransform m_previewImageTransform;

	[SerializeField]
	private Image m_resultIcon;

	[SerializeField]
	private Color m_successCol;

	[SerializeField]
	private Color m_failedCol;

	[SerializeField]
	private Sprite m_successImage;

	[SerializeField]
	private Sprite m_failedImage;

	[SerializeField]
	private Texture2D m_defaultPreviewImage;

	/// <summary>
	/// Set by Show and cleared when the hide animation ends.
	/// </summary>
	private bool m_used;

	public bool Used { get { return m_used; } }

	private static readonly float m_animateTime = 0.15f;

	private static readonly Vector2 m_previewImageDefaultSize = new Vector2(40, 40);
	private static readonly Vector2 m_previewImageWideSize = new Vector2(71, 40);

	public void Show(ModLoadResult modLoadResult, WorkshopUIController.ActiveUGCItem item)
	{
		this.transform.SetAsFirstSibling();
		this.gameObject.SetActive(true);
        m_used = true;
        if (item != null && item.HasPreview && !item.previewDownloaded)
        {
            StartCoroutine(WaitForPreviewRoutine(modLoadResult, item));
        }
        else
        {
            ShowInternal(modLoadResult, item);
        }


    }

    /// <summary>
    /// Polls each frame until the preview arrives or three seconds of game time pass, then shows
    /// the message either way.
    /// </summary>
    private IEnumerator WaitForPreviewRoutine(ModLoadResult modLoadResult, WorkshopUIController.ActiveUGCItem item)
    {
        float startTime = Time.time;

        while ((Time.time - startTime) < 3 && !item.previewDownloaded)
        {
            yield return null;
        }

        ShowInternal(modLoadResult, item);
    }

    /// <summary>
    /// The preview texture and size are reset first because the element is reused. A real preview
    /// swaps the 40x40 default for a 71x40 wide frame.
    /// </summary>
    private void ShowInternal(ModLoadResult modLoadResult, WorkshopUIController.ActiveUGCItem item)
    {
        m_previewImage.texture = m_defaultPreviewImage;
        m_previewImageTransform.sizeDelta = m_previewImageDefaultSize;

        if (item != null)
        {
            if (item.details.m_rgchTitle != null)
                m_text.text = item.details.m_rgchTitle;
            else
                m_text.text = "Unknown";

            if (item.previewImage != null)
            {
                m_previewImage.texture = item.previewImage;
                m_previewImageTransform.sizeDelta = m_previewImageWideSize;
            }
        }

        m_resultIcon.sprite = modLoadResult == ModLoadResult.Success ? m_successImage : m_failedImage;
        m_resultIcon.color = modLoadResult == ModLoadResult.Success ? m_successCol : m_failedCol;

        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, m_animateTime).setEase(LeanTweenType.easeOutQuad);

        // The delayed call is timed from the start of the 0.15 s scale-in. The element therefore
        // sits at full size for about 0.85 s and is hidden about 1.15 s after ShowInternal runs.
        LeanTween.delayedCall(1f, delegate ()
        {
            LeanTween.scale(gameObject, Vector3.zero, m_animateTime).setEase(LeanTweenType.easeInQuad).setOnComplete(delegate ()
            {
                gameObject.SetActive(false);
                m_used = false;
                m_previewImage.texture = null;
            });
        });
    }
}
