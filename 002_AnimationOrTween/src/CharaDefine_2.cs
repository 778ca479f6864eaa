/*
 * Holds integer job constants; getBaseJobId maps DRUID and ARCHMAGE to WIZARD and returns any
 * other id unchanged.
 */
using UnityEngine;

public class CharaDefine_2
{
	public const int AN = 0;
	public const int GUNNER = 1;
	public const int WIZARD = 2;

	public const int DRUID = 120;
	public const int ARCHMAGE = 121;

	public const int GOBRIN = 500;

	public const int DORAGON = 600;

	public int getBaseJobId(int _highJobId) {
		if( _highJobId == DRUID || _highJobId == ARCHMAGE ) {
			return WIZARD;
		}

		return _highJobId;
	}
}
