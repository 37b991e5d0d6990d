// Stand-in for the analytics plug-in's GoogleAnalyticsV3: only a field's type in the game; it sends nothing.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
}
