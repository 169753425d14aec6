/*
 * Scrolls a named texture's offset on one of the renderer's materials by tileSpeed per second.
 */
using UnityEngine;

public class MaterialTiler : MonoBehaviour {
    public string textureName;
    public Vector2 tileSpeed;
    public int materialIndex;
    Material m;
    void Start() {
        // The material is fetched once here and reused every frame.
        if (GetComponent<Renderer>().materials[materialIndex] != null) {
            m = GetComponent<Renderer>().materials[materialIndex];
        }
    }

    void Update() {
        Vector2 textureOffset = m.GetTextureOffset(textureName);
        // tileSpeed x 0.5 moves the offset half a tile per second.
        textureOffset.x += tileSpeed.x * Time.deltaTime;
        textureOffset.y += tileSpeed.y * Time.deltaTime;
        m.SetTextureOffset(textureName, textureOffset);
    }
}
