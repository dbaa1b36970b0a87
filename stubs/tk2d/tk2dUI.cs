// Stand-in for 2D Toolkit's UI components; the game only names them, passes them on and toggles enabled.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
}

public class tk2dUIScrollPage : MonoBehaviour
{
}

public class tk2dUIChildColorUpDown : MonoBehaviour
{
}

public class tk2dUITweenItem : MonoBehaviour
{
}
