/*
 * Checks that each editing command of EditLevelConditions forwards its arguments to the matching
 * delegate. The commands first run with no handlers attached, and then run again after every
 * handler is set.
 */
using Xunit;
using UnityEngine;

public class EditorTests : GameTest
{
	[Fact]
	public void EditorCommandsReachTheirSubscribers()
	{
		var edit = new GameObject("Edit").AddComponent<EditLevelConditions>();
		// No handlers are attached yet, so these calls must not throw.
		edit.LoadLevel(1); edit.ChangeLevel(1, 2); edit.DeleteLevel(1); edit.ShuppleIndex(1); edit.GeneratorLevel(1); edit.AddGeneratorLevel(1);
		edit.OverlapCheck(); edit.SortNumber(); edit.TwoOverlapPackage(); edit.PackageOverlapBlockCheck(); edit.Porting();
		var got = new System.Collections.Generic.List<string>();
		edit.OnLevelLoad = i => got.Add("load" + i);
		edit.OnChangeLevel = (i, j) => got.Add("change" + i + j);
		edit.OnDeleteLevel = i => got.Add("delete" + i);
		edit.OnShuppleIndex = i => got.Add("shupple" + i);
		edit.OnGeneratorLevel = i => got.Add("generate" + i);
		edit.OnAddGeneratorLevel = i => got.Add("add" + i);
		edit.OnOverlapCheck = () => got.Add("overlap");
		edit.OnSortNumber = () => got.Add("sort");
		edit.OnTwoOverlapPackage = () => got.Add("two");
		edit.OnPackageOverlapBlockCheck = () => got.Add("block");
		edit.OnPorting = () => got.Add("porting");
		edit.LoadLevel(3); edit.ChangeLevel(4, 5); edit.DeleteLevel(6); edit.ShuppleIndex(7); edit.GeneratorLevel(8); edit.AddGeneratorLevel(9);
		edit.OverlapCheck(); edit.SortNumber(); edit.TwoOverlapPackage(); edit.PackageOverlapBlockCheck(); edit.Porting();
		// One entry per command, in call order, with the arguments joined as digits; for example,
		// ChangeLevel(4, 5) gives change45.
		Assert.Equal("load3 change45 delete6 shupple7 generate8 add9 overlap sort two block porting", string.Join(" ", got));
	}
}
