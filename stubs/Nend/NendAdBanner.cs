// Stand-in for the nend ad plug-in: a banner that keeps whether it is shown and shows nothing.
using UnityEngine;

namespace NendUnityPlugin.AD
{
	public class NendAdBanner : MonoBehaviour
	{
		public bool isShown;

		public void Show()
		{
			isShown = true;
		}

		public void Hide()
		{
			isShown = false;
		}
	}
}
