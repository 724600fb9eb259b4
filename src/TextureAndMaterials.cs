/*
 * Serializable pairing of a texture with a material for inspector lists.
 */
using UnityEngine;

[System.Serializable]
public class TextureAndMaterials
{
    public Texture m_texture;
    public Material m_material;
}
