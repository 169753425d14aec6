/*
 * Builds a grid of cube instances, one per pixel of inputTexture, under a new object named after
 * the texture and centred on its origin.
 */
using UnityEngine;

public class TextureToPattern : MonoBehaviour
{
    public GameObject cubePrefab;
    public Texture2D inputTexture;
    public int maxHeight;
    public float scaleMultiplier;
    public void GeneratePattern() {
        Color32[] pixels = inputTexture.GetPixels32();
        int width = inputTexture.width;
        int height = inputTexture.height;
        // Each call makes a new root object, so repeated calls add more grids.
        GameObject container = new GameObject(inputTexture.name);
        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                Color32 pixelColor = inputTexture.GetPixel(x, y);
                GameObject cube = Instantiate(cubePrefab);
                cube.transform.SetParent(container.transform);
                // Integer halving: width 10 gives x from -5 to 4; texture rows map to z.
                cube.transform.localPosition = new Vector3(x - width/2, 0, y - height/2);
            }
        }
    }
}
