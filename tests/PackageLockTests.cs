/*
 * Drives the package list through the host to check how locked packages respond. A plain lock
 * opens a popup naming the package to clear first. A priced package opens a purchase popup and
 * stays locked until a purchase is paid. Unlock conditions are checked directly against star
 * counts and cleared packages. Each test presses scene objects by path, then reads popup texts,
 * saved records and widget sprites. The constructor calls SkipFirstRun, and because xUnit builds a
 * new instance for each test, that happens before every test here.
 */
using System.Linq;
using Xunit;
using UnityEngine;

public class PackageLockTests : GameTest
{
	/// <summary>
	/// A digit is appended to address one widget, so Packages + "2" is package2, which is
	/// Package(2), the third package.
	/// </summary>
	const string Packages = "_SceneRoot/PackageScene/packageRoot/package";

	public PackageLockTests()
	{
		SkipFirstRun();
	}

	[Fact]
	public void LockedPackageNamesThePackageToClear()
	{
		var popup = Find<UnLockPackagePopupHandler>();
		Host.Press(Packages + "2", "OnClick_Self");
		Assert.True(Scene.IsPopupOpen("UnLockPackagePopup"));
		// The popup's name shows the pressed package, and its description names the package that
		// has to be cleared first.
		Assert.Equal("Advanced", popup.name.text);
		Assert.Equal("Complete the Basic package\nto play this package!", popup.desc.text);
		Host.Do("back");
		Assert.False(Scene.IsPopupOpen());
		// The handler found above is reused, so after this press its name text reads the second
		// package.
		Host.Press(Packages + "1", "OnClick_Self");
		Assert.Equal("7 Mania", popup.name.text);
		// OK only closes the popup: the scene stays on the package list and the package stays
		// locked.
		Host.Press("_PopupRoot/UnLockPackagePopup", "OnClickOk");
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal("PackageScene", Scene.CurrentSceneName());
		Assert.True(Package(1).record.isLocked);
		NoErrors();
	}

	[Fact]
	public void PremiumPackageStaysLockedUnpaidAndUnlocksWhenPaid()
	{
		var popup = Find<IapUnLockPackagePopupHandler>();
		// Clears every level of package 0 and the first three of package 1, and the purchase popup
		// then shows a star count of 6.
		foreach (var level in Package(0).levels.Concat(Package(1).levels.Take(3)))
			level.record.isClear = true;
		Host.Press(Packages + "3", "OnClick_Self");
		Assert.Equal("Premium", popup.name.text);
		Assert.Equal("6", popup.starCount.text);
		Assert.Equal("$0.99", popup.itemPrice.text);
		// An unpaid purchase changes nothing: it is logged, the popup stays open, input is not
		// blocked and the package stays locked.
		Host.Press("_PopupRoot/IapUnLockPackagePopup", "OnClick_buy");
		Assert.True(Logged("unpaid"));
		Assert.True(Scene.IsPopupOpen("IapUnLockPackagePopup"));
		Assert.False(Scene.IsBlocked);
		Assert.True(Package(3).record.isLocked);

		// The next purchase is paid. The second press unlocks the package and saves its record
		// under record/Premium with isNewUnlock set, which lights the widget's noti marker.
		PriveLio.StoreService.PayNextPurchaseForTests();
		Host.Press("_PopupRoot/IapUnLockPackagePopup", "OnClick_buy");
		Assert.False(Scene.IsPopupOpen());
		Assert.Contains("\"isLocked\":false,\"isNewUnlock\":true", PlayerPrefs.GetString("record/Premium"));
		var widget = Find<PackageWidgetHandler>("package3");
		Assert.True(widget.noti.activeSelf);
		Assert.Equal("btn_package_premium", widget.sprite.spriteName);
		Assert.Equal("violetFont", widget.desc.font.name);
		// Once unlocked, the package opens its level list, drawn with the premium play sprite.
		Host.Press(Packages + "3", "OnClick_Self");
		Assert.Equal("LevelScene", Scene.CurrentSceneName());
		Assert.Equal("btn_level_play_premium", Find<LevelWidgetHandler>("level0").sprite.spriteName);
		NoErrors();
	}

	[Fact]
	public void UnlockConditionsCountStarsAndClearedPackages()
	{
		// Package 3 needs 30 stars: 29 fails and 30 passes, so the limit is inclusive.
		UnLockReporter.starCount = 29;
		Assert.False(UnLockReporter.IsSatisfy(Package(3)));
		UnLockReporter.starCount = 30;
		Assert.True(UnLockReporter.IsSatisfy(Package(3)));
		// Package 2 still fails with 30 stars and passes only once package 0 is cleared.
		Assert.False(UnLockReporter.IsSatisfy(Package(2)));
		Package(0).record.isClear = true;
		Assert.True(UnLockReporter.IsSatisfy(Package(2)));
	}

	// The shop stand-in has no server price, so the catalog price shows; a server price wins.
	[Fact]
	public void PriceFallsBackToCatalogAndLongPricesShrink()
	{
		Assert.Equal("$0.99", ServerPrice.GetItemPrice("package_premium"));
		PriveLio.Context.UncleBill.GetShopItemByID("package_premium").serverPrice = "US$ 1,234.99";
		Assert.Equal("US$ 1,234.99", ServerPrice.GetItemPrice("package_premium"));
		Host.Press(Packages + "3", "OnClick_Self");
		var price = Find<IapUnLockPackagePopupHandler>().itemPrice;
		Assert.Equal("US$ 1,234.99", price.text);
		// "US$ 1,234.99" has 12 characters. The popup shrinks it to 7/12 of its width, while a
		// 7-character text stays at scale one.
		Assert.Equal(7f / 12, price.transform.localScale.x, 4);
		price.text = "1234567";
		price.SetTextScale(7);
		Assert.Equal(Vector3.one, price.transform.localScale);
	}
}
