// Stand-in for the 2DxFX sprite effects plug-in: the two effect components the game adds to and
// removes from its pieces. Nothing is rendered, so they hold no state.
using UnityEngine;

public class _2dxFX_Shiny_Reflect : MonoBehaviour
{
}

public class _2dxFX_Lightning : MonoBehaviour
{
}
