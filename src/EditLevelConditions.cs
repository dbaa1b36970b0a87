/*
 * Holds level-generation settings as serialized fields on a Unity component and exposes methods
 * that each forward a call to a matching public delegate. Handlers are assigned from outside; each
 * method checks its delegate for null first, so calling it before any handler is attached does
 * nothing. The component keeps no state beyond these fields and delegates, so no particular order
 * of calls is required.
 */
using UnityEngine;

public class EditLevelConditions : MonoBehaviour {

	/// <summary>
	/// HideInInspector only removes a field from Unity's default inspector; the field is still
	/// public and serialized, so its value is kept.
	/// </summary>
	[HideInInspector]
	public int levelIndex = 0;
	[HideInInspector]
	public int levelLength = 0;

	public bool isFake = false;
	public int fakeCount = 1;

	[HideInInspector]
	public bool isDouble = false;
	public bool isRotate = false;

	public int levelCount = 1;

	[HideInInspector]
	public string prevPackageName;
	public string packageName;
	[HideInInspector]
	public string packageTextName;

	public string portingPackage;
	public string porting;

	[HideInInspector]
	[SerializeField]
	public int widthMin = 5;
	[HideInInspector]
	[SerializeField]
	public int widthMax = 5;

	[SerializeField]
	[HideInInspector]
	public int heightMin = 5;
	[HideInInspector]
	[SerializeField]
	public int heightMax = 5;

	[HideInInspector]
	[SerializeField]
	public int minBlockTile = 4;
	[HideInInspector]
	[SerializeField]
	public int maxBlockTile = 6;

	[SerializeField]
	[HideInInspector]
	public int blockCount = 6;

	[HideInInspector]
	[SerializeField]
	public int overlapBlockCount = 999;

	/// <summary>
	/// Assigning with = replaces any earlier handler, while += adds one; LoadLevel passes its index
	/// through unchanged.
	/// </summary>
	public System.Action<int> OnLevelLoad;

	public void LoadLevel(int index) {
		if (OnLevelLoad != null) {
			OnLevelLoad(index);
		}
	}
	public System.Action<int> OnDeleteLevel;
	public System.Action<int,int> OnChangeLevel;
	public System.Action<int> OnGeneratorLevel;
	public System.Action<int> OnAddGeneratorLevel;
	public System.Action<int> OnShuppleIndex;
	public System.Action OnOverlapCheck;
	public System.Action OnBackUp;
	public System.Action OnSortNumber;

	public System.Action OnTwoOverlapPackage;
	public System.Action OnPackageOverlapBlockCheck;
	public System.Action OnPorting;

	/// <summary>
	/// Both indices reach OnChangeLevel in the order given.
	/// </summary>
	public void ChangeLevel(int index,int index2) {
		if (OnChangeLevel != null) {
			OnChangeLevel (index, index2);
		}
	}
	public void DeleteLevel(int index) {
		if (OnDeleteLevel != null) {
			OnDeleteLevel (index);
		}
	}
	public void ShuppleIndex(int index) {
		if (OnShuppleIndex != null) {
			OnShuppleIndex (index);
		}
	}

	public void GeneratorLevel(int index) {
		if(OnGeneratorLevel != null) {
			OnGeneratorLevel(index);
		}
	}

	public void AddGeneratorLevel(int index) {
		if(OnAddGeneratorLevel != null) {
			OnAddGeneratorLevel(index);
		}
	}

	public void OverlapCheck() {
		if (OnOverlapCheck != null) {
			OnOverlapCheck ();
		}
	}

	public void SortNumber() {
		if (OnSortNumber != null) {
			OnSortNumber ();
		}
	}

	public void TwoOverlapPackage() {
		if (OnTwoOverlapPackage != null) {
			OnTwoOverlapPackage ();
		}
	}

	public void PackageOverlapBlockCheck() {
		if (OnPackageOverlapBlockCheck != null) {
			OnPackageOverlapBlockCheck ();
		}
	}

	/// <summary>
	/// Takes no arguments, so none of the fields above, such as porting or portingPackage, are
	/// passed to the handler.
	/// </summary>
	public void Porting() {
		if (OnPorting != null) {
			OnPorting ();
		}
	}
}
