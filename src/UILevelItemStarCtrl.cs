/*
 * Shows one star as on or off by swapping the sprite of the Image at the given index, which must
 * be within m_images.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelItemStarCtrl : MonoBehaviour
{
    [SerializeField]
    private Image[] m_images;
    [SerializeField]
    private Sprite m_starOffSprite;
    [SerializeField]
    private Sprite m_starOnSprite;

    public void SetOn(int index, bool onStatus)
    {
        m_images[index].sprite = onStatus ? m_starOnSprite : m_starOffSprite;
    }
}
