/*
 * Switches an Image between a grayscale material and its default material. Awake falls back to
 * this object's Image and caches the _EffectAmount property id.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGrayScaleImage : MonoBehaviour
{
    public Image m_image;
    public Material m_grayScaleMaterial;

    private int m_effectAmountID;

    private void Awake()
    {
        if (m_image == null)
        {
            m_image = GetComponent<Image>();
        }
        m_effectAmountID = Shader.PropertyToID("_EffectAmount");
    }

    public void SetLevel(float amount)
    {
        if (amount > 0)
        {
            m_image.material = m_grayScaleMaterial;
            // The amount is set on the shared material asset, so every Image using it shows the
            // same level.
            m_grayScaleMaterial.SetFloat(m_effectAmountID, amount);
        }
        else
        {
            m_image.material = m_image.defaultMaterial;
        }
    }
}
