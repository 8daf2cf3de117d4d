/*
 * Enumerates six device slots as int values zero through five.
 */
using System;

[Serializable]
public enum Devices : int
{
	DefaultDevice = 0,
	Second = 1,
	Third = 2,
	Fourth = 3,
	Fifth = 4,
	Sixth = 5,
}
