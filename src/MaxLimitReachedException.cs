/*
 * Defines an exception that adds no message or data.
 */
using System;

public class MaxLimitReachedException : Exception
{
	public MaxLimitReachedException()
		: base()
	{
	}
}
