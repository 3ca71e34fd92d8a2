/*
 * Declares tile flip and rotation flags as combinable bits.
 */
using UnityEngine;
using System;

/// <summary>
/// A collection of data structures used by tk2d
/// </summary>

#region TileFlags

/// <summary>
/// A 32 bit mask used for storing tile flags.
/// </summary>
[System.Flags]
public enum tk2dTileFlags : int
{
	None = 0,
	/// <summary>
	/// The flags occupy bits 24, 25 and 26, so FlipX | Rot90 equals 0x5000000.
	/// </summary>
	FlipX = 0x1000000,
	FlipY = 0x2000000,
	Rot90 = 0x4000000,
}

#endregion
