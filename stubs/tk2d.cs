// Stand-in for 2D Toolkit (a commercial engine asset): its sprites and text mesh hold their values; nothing is drawn.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
}

public class tk2dAnimatedSprite : tk2dSprite { }

public class tk2dSlicedSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public Color color2 = Color.white;
	public int textureGradient;
	public Vector3 scale = Vector3.one;
	public Mesh mesh { get; } = new Mesh ();

	public void Commit () { }
}

public class tk2dSpriteCollectionData : MonoBehaviour { }
