/*
 * Gives objects an implicit bool conversion: true when the reference is non-null.
 */
using UnityEngine;
using System;

public class Nullable {

	public static implicit operator bool(Nullable o)
	{
		return !(o == null);
	}
}
