using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A controller that can be attached to a UI component to apply various visual effects to it
/// </summary>
public class UIEffectController : MonoBehaviour {
    private static Texture2D dissolveNoise;

    private Image[] images;
    private TMP_Text[] tmpTexts;
    private Material[] imageMaterials;
    private Material[] tmpMaterials;
    private bool materialsCreated;

    private static readonly int GreyscaleId = Shader.PropertyToID("_Greyscale");
    private static readonly int GreyscaleDarkenId = Shader.PropertyToID("_GreyscaleDarken");
    private static readonly int TintColorId = Shader.PropertyToID("_EffectTintColor");
    private static readonly int TintStrengthId = Shader.PropertyToID("_EffectTintStrength");
    private static readonly int DissolveTexId = Shader.PropertyToID("_DissolveTex");
    private static readonly int DissolveOffsetId = Shader.PropertyToID("_DissolveOffset");
    private static readonly int DissolveAmountId = Shader.PropertyToID("_DissolveAmount");
    private static readonly int DissolveEdgeColorId = Shader.PropertyToID("_DissolveEdgeColor");
    private static readonly int DissolveEdgeWidthId = Shader.PropertyToID("_DissolveEdgeWidth");

    public float Greyscale { get; private set; }
    public Color TintColor { get; private set; } = Color.white;
    public float TintStrength { get; private set; }
    public Color DissolveEdgeColor { get; private set; } = new(1f, 0.4f, 0f, 1f);
    public float DissolveEdgeWidth { get; private set; } = 0.05f;
    public float DissolveAmount { get; private set; }

    /// <summary>
    /// Gets or creates the cached dissolve noise texture (256x256 R8 with Perlin noise)
    /// </summary>
    private static Texture2D GetOrCreateDissolveNoise() {
        if (dissolveNoise != null)
            return dissolveNoise;

        const int size = 256;
        var tex = new Texture2D(size, size, TextureFormat.R8, false);
        tex.wrapMode = TextureWrapMode.Repeat;
        tex.filterMode = FilterMode.Bilinear;
        // Cached before the pixels are filled, so every later caller shares this one texture and
        // the noise is generated only once per run.
        dissolveNoise = tex;

        var pixels = new Color32[size * size];
        // The random offsets pick a different region of the Perlin field each run, so the pattern
        // changes between sessions but not between controllers.
        float offsetX = UnityEngine.Random.value * 1000f;
        float offsetY = UnityEngine.Random.value * 1000f;
        // Five noise periods across the texture; with size 256, pixel x=128 samples Perlin at 2.5
        // units past the offset.
        const float scale = 5.0f;
        for (int y = 0; y < size; y++) {
            for (int x = 0; x < size; x++) {
                // Four Perlin samples offset by one period are blended bilinearly across the UV
                // so that opposite edges of the texture line up.
                float nx = x / (float)size * scale;
                float ny = y / (float)size * scale;
                // u and v run from 0 toward 1, so at x=0 the result is n00 alone and near x=255 it
                // is almost all n10, the same field one period back, which matches x=0.
                float u = x / (float)size;
                float v = y / (float)size;

                float n00 = Mathf.PerlinNoise(offsetX + nx, offsetY + ny);
                float n10 = Mathf.PerlinNoise(offsetX + nx - scale, offsetY + ny);
                float n01 = Mathf.PerlinNoise(offsetX + nx, offsetY + ny - scale);
                float n11 = Mathf.PerlinNoise(offsetX + nx - scale, offsetY + ny - scale);

                float top = Mathf.Lerp(n00, n10, u);
                float bottom = Mathf.Lerp(n01, n11, u);
                float blended = Mathf.Lerp(top, bottom, v);
                // Clamp01 keeps the byte cast in 0..255 because Perlin output can drift slightly
                // outside 0..1.
                byte value = (byte)(Mathf.Clamp01(blended) * 255);

                pixels[y * size + x] = new Color32(value, 0, 0, 255);
            }
        }

        dissolveNoise.SetPixels32(pixels);
        // Passing true as the second argument frees the CPU copy and makes the texture
        // non-readable, so no pixels can be read or written after this point.
        dissolveNoise.Apply(false, true);
        return dissolveNoise;
    }

    /// <summary>
    /// Sets the greyscale intensity (0 = normal, 1 = fully greyscale)
    /// </summary>
    public void SetGreyscale(float value) {
        if (!materialsCreated)
            CreateMaterials();

        Greyscale = value;
        ApplyFloatToMaterials(GreyscaleId, value);
        // The darken amount is read from shared config on every call, so a config change takes
        // effect at the next SetGreyscale.
        ApplyFloatToMaterials(GreyscaleDarkenId, SharedConfig.Instance.UIEffects.GreyscaleDarken);
    }

    /// <summary>
    /// Sets the tint color and strength
    /// </summary>
    /// <param name="color">The tint color</param>
    /// <param name="strength">The blend strength</param>
    public void SetTint(Color color, float strength) {
        if (!materialsCreated)
            CreateMaterials();

        TintColor = color;
        TintStrength = strength;
        ApplyColorToMaterials(TintColorId, color);
        ApplyFloatToMaterials(TintStrengthId, strength);
    }

    /// <summary>
    /// Sets up dissolve noise parameters. Call this once before animating dissolve.
    /// </summary>
    public void BeginDissolve(Color edgeColor, float edgeWidth) {
        if (!materialsCreated)
            CreateMaterials();

        DissolveEdgeColor = edgeColor;
        DissolveEdgeWidth = edgeWidth;
        ApplyColorToMaterials(DissolveEdgeColorId, edgeColor);
        ApplyFloatToMaterials(DissolveEdgeWidthId, edgeWidth);

        // Random UV offset per dissolve
        Vector4 offset = new(UnityEngine.Random.value, UnityEngine.Random.value, 0f, 0f);
        ApplyVectorToMaterials(DissolveOffsetId, offset);
    }

    /// <summary>
    /// Animates the dissolve amount. 0 = fully visible, 1 = fully dissolved.
    /// </summary>
    public void SetDissolveAmount(float amount) {
        if (!materialsCreated)
            CreateMaterials();

        DissolveAmount = amount;
        ApplyFloatToMaterials(DissolveAmountId, amount);
    }

    /// <summary>
    /// Clears all effects back to defaults
    /// </summary>
    public void ClearEffects() {
        SetGreyscale(0f);
        SetTint(Color.white, 0f);
        SetDissolveAmount(0f);
    }

    /// <summary>
    /// Creates material instances for all relevant components
    /// </summary>
    private void CreateMaterials() {
        // Components are collected only once, so children added after the first effect call keep
        // their original materials and are not affected.
        if (materialsCreated)
            return;

        // Cache components (excluding those with an ExcludeFromUIEffects component)
        images = GetComponentsInChildren<Image>(true).Where(img => img.GetComponent<ExcludeFromUIEffects>() == null).ToArray();
        tmpTexts = GetComponentsInChildren<TMP_Text>(true).Where(tmp => tmp.GetComponent<ExcludeFromUIEffects>() == null).ToArray();

        var noiseTex = GetOrCreateDissolveNoise();

        // Create materials for Image components (using pre-loaded asset)
        imageMaterials = new Material[images.Length];
        for (int i = 0; i < images.Length; i++) {
            // Each Image gets its own material copy so effect values on one panel never leak into
            // other panels that use the shared asset.
            imageMaterials[i] = new Material(AssetRegistry.Instance.uiEffectMaterial);
            imageMaterials[i].SetTexture(DissolveTexId, noiseTex);
            images[i].material = imageMaterials[i];
        }

        // Create materials for TMP_Text components
        var distanceFieldShader = Shader.Find("TextMeshPro/Distance Field Effects");
        tmpMaterials = new Material[tmpTexts.Length];
        for (int i = 0; i < tmpTexts.Length; i++) {
            // The copy starts from the font's shared material so the atlas and font settings carry
            // over before the shader is swapped.
            tmpMaterials[i] = new Material(tmpTexts[i].fontSharedMaterial);
            // The effect properties only work with this shader, so it replaces whatever shader the
            // font material had.
            tmpMaterials[i].shader = distanceFieldShader;
            tmpMaterials[i].SetTexture(DissolveTexId, noiseTex);
            tmpTexts[i].fontMaterial = tmpMaterials[i];
        }

        materialsCreated = true;
    }

    /// <summary>
    /// Applies a float property to all material instances
    /// </summary>
    private void ApplyFloatToMaterials(int propertyId, float value) {
        if (imageMaterials != null) {
            foreach (var material in imageMaterials) {
                if (material != null)
                    material.SetFloat(propertyId, value);
            }
        }

        if (tmpMaterials != null) {
            foreach (var material in tmpMaterials) {
                if (material != null)
                    material.SetFloat(propertyId, value);
            }
        }
    }

    /// <summary>
    /// Applies a vector property to all material instances
    /// </summary>
    private void ApplyVectorToMaterials(int propertyId, Vector4 value) {
        if (imageMaterials != null) {
            foreach (var material in imageMaterials) {
                if (material != null)
                    material.SetVector(propertyId, value);
            }
        }

        if (tmpMaterials != null) {
            foreach (var material in tmpMaterials) {
                if (material != null)
                    material.SetVector(propertyId, value);
            }
        }
    }

    /// <summary>
    /// Applies a color property to all material instances
    /// </summary>
    private void ApplyColorToMaterials(int propertyId, Color value) {
        if (imageMaterials != null) {
            foreach (var material in imageMaterials) {
                if (material != null)
                    material.SetColor(propertyId, value);
            }
        }

        if (tmpMaterials != null) {
            foreach (var material in tmpMaterials) {
                if (material != null)
                    material.SetColor(propertyId, value);
            }
        }
    }

    /// <summary>
    /// Only materials this controller created are destroyed; the shared noise texture stays alive
    /// for other controllers.
    /// </summary>
    private void OnDestroy() {
        if (imageMaterials != null) {
            foreach (var material in imageMaterials) {
                if (material != null)
                    Destroy(material);
            }
        }

        if (tmpMaterials != null) {
            foreach (var material in tmpMaterials) {
                if (material != null)
                    Destroy(material);
            }
        }
    }
}
