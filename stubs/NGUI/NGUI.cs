// Stand-in for the two NGUI widgets that the game uses, not NGUI itself: a label keeps its text
// and a sprite its alpha; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public float alpha = 1f;
}
