/*
 * DoDataExchange places the package widgets, then plays every widget's unlock animation once all
 * of them are set. Tapping a package opens its levels when unlocked, and otherwise opens the
 * purchase or the star unlock popup. The back key opens ExitPopup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Package list: one PackageWidget per package under packageRoot, top to bottom.
/// </summary>
public class PackageSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField]
	tk2dCamera cam;

	public GameObject packageRoot;

	const float space = 2.2f;

	List<PackageWidgetHandler> packageWidgets = new List<PackageWidgetHandler>();

	public void DoDataExchange()
	{
		// SetData unlocks packages whose star condition is met, so the count is set first.
		UnLockReporter.starCount = DataContainer<Data.Root>.Data.StarCount();
		var packages = DataContainer<Data.Root>.Data.packages;
		for (int i = 0; i < packages.Length; i++)
		{
			if (packageWidgets.Count - 1 < i)
				packageWidgets.Add(Widget.Create<PackageWidgetHandler>());
			packageWidgets[i].transform.parent = packageRoot.transform;
			// Packages go down by 2.2 each, so package 2 sits at y -4.4.
			packageWidgets[i].transform.localPosition = new Vector3(0, -i * space, 0);
			packageWidgets[i].gameObject.name = "package" + i;
			packageWidgets[i].SetData(packages[i]);
		}

		// Runs only after every widget has its data.
		foreach (var widget in packageWidgets)
			widget.UnLockAnimation();
	}

	public void OnEnterScene(object param)
	{
	}

	public void OnLeaveScene()
	{
	}

	void OnClick_package(PackageWidgetHandler widget)
	{
		// currentPackage is set before the lock check, so it is set for the popups as well.
		DataContainer<Data.Root>.Data.currentPackage = widget.data;
		if (!widget.data.record.isLocked)
		{
			Scene.ChangeTo("LevelScene", null);
		}
		else if (widget.data.iap != null)
		{
			Scene.ShowPopup("IapUnLockPackagePopup", null, result =>
			{
				// A true result from the purchase popup reruns DoDataExchange, so the widgets show
				// the new lock state.
				if (result != null && (bool)result)
					DoDataExchange();
			});
		}
		else
		{
			Scene.ShowPopup("UnLockPackagePopup", null, null);
		}
	}

	void OnEscape()
	{
		Scene.ShowPopup("ExitPopup", null, null);
	}
}
