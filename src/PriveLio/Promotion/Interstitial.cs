/*
 * Load calls the subclass's OnLoad, but skips the call while a load is pending or an ad is ready.
 * Any reply other than the string "success" leaves IsLoaded false, so a later Load can retry. Show
 * clears IsLoaded before OnShow runs, whether or not an ad was loaded.
 */
using System;
using PriveLio.Diagnostics;

namespace PriveLio.Promotion
{
	/// <summary>
	/// One ad network's interstitial. Load keeps one ad ready; Show uses it up.
	/// </summary>
	public abstract class Interstitial
	{
		bool isLoading;

		public bool IsLoaded { get; private set; }

		public void Load()
		{
			if (IsLoaded || isLoading)
				return;
			isLoading = true;
			OnLoad(result =>
			{
				isLoading = false;
				IsLoaded = result == "success";
				Debugger.Log(GetType().Name + ".Load " + result);
			});
		}

		public void Show(Action onShown, Action onClose)
		{
			IsLoaded = false;
			OnShow(onShown, onClose);
		}

		protected abstract void OnLoad(Action<string> onLoaded);

		protected abstract void OnShow(Action onShown, Action onClose);

		protected void SendImpressionLog(bool success)
		{
			Debugger.Log(GetType().Name + " impression " + (success ? "success" : "fail"));
		}
	}
}
