/*
 * Scrolls a texture continuously at XSpeed and YSpeed UV units per second. Start chooses one
 * target: a UITexture if present, otherwise the Renderer's material, otherwise it logs an error
 * and leaves both null so Update does nothing. Each frame Update moves the UITexture's uvRect
 * position, or the material's _MainTex offset, and wraps the result back into range while keeping
 * the size or scale unchanged.
 */
using UnityEngine;

public class UVAnimation : MonoBehaviour {
	private Material mMaterial;
    private UITexture mTexture;
	public float XSpeed = 0.5F;
    public float YSpeed = 0.5F;
	
	// Use this for initialization
	void Start () {
        if (this.gameObject.GetComponent<UITexture>()!=null)
        {
            mTexture = this.gameObject.GetComponent<UITexture>();
        }
        else if (this.gameObject.GetComponent<Renderer>() != null)
        {
            mMaterial = this.gameObject.GetComponent<Renderer>().material;
        }
        else
        {
            mTexture = null;
            mMaterial = null;
            Debug.LogError(string.Format("[{0}.UVAnimation.Start]Can't find any UITexture or Renderer in this object!", this.gameObject.name));
        }
	}
	
	// Update is called once per frame
	void Update () {

        if (mTexture!=null)
        {
            Vector2 position = new Vector2(mTexture.uvRect.x, mTexture.uvRect.y);
            Vector2 scale = new Vector2(mTexture.uvRect.width, mTexture.uvRect.height);
            position.x += XSpeed * Time.deltaTime;
            position.y += YSpeed * Time.deltaTime;

            // Keeps the rect origin in 0 to 1; for example, x 0.9 plus 0.5 times a 0.3 second
            // frame gives 1.05, which wraps to 0.05.
            while (position.x > 1f)
            {
                position.x--;
            }
            while (position.x < 0f)
            {
                position.x++;
            }
            while (position.y > 1f)
            {
                position.y--;
            }
            while (position.y < 0f)
            {
                position.y++;
            }

            // A new Rect is built so that only the origin changes and the width and height are
            // preserved.
            mTexture.uvRect = new Rect(position.x, position.y, scale.x, scale.y);
        } 
        else if (mMaterial != null)
		{
			Vector2 position = mMaterial.GetTextureOffset("_MainTex");
			Vector2 scale = mMaterial.GetTextureScale("_MainTex");
			position.x += XSpeed * Time.deltaTime;
			position.y += YSpeed * Time.deltaTime;

            // Wraps by the texture scale instead of 1; for example, with scale 2, an offset of 2.1
            // becomes 0.1.
            while (position.x > scale.x)
            {
                position.x -= scale.x;
            }
            while (position.x < 0f)
            {
                position.x += scale.x;
            }
            while (position.y > scale.y)
            {
                position.y -= scale.y;
            }
            while (position.y < 0f)
            {
                position.y += scale.y;
            }

			mMaterial.SetTextureOffset("_MainTex", position);
		}
	}
}
