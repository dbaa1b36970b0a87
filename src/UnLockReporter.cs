/*
 * Decides whether a package is unlocked, either because its target package has been cleared or
 * because the shared star count reaches its numeric target.
 */
using UnityEngine;
using System;
using Data;
using JsonFx.Json;
using ProtoBuf;
using PriveLio;

public static class UnLockReporter
{
	/// <summary>
	/// The star rule reads this shared value, so callers must update it before checking.
	/// </summary>
	public static int starCount = 0;

	public static bool IsSatisfy(Data.Package package)
	{
		if(package.unLockCondition.Equals("packageClear"))
		{
			int index = Array.FindIndex( DataContainer<Data.Root>.Data.packages, (Package item) => {return item.name.Equals(package.unLockTarget);});
			var record = DataContainer<Data.Root>.Data.packages[index].record;
            
            if(record.isClear)
                return true;
		}

		if(package.unLockCondition.Equals("star"))
		{
			if( starCount >= Convert.ToInt32(package.unLockTarget) )
				return true;
		}
		return false;
	}
}
