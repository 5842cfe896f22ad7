/*
 * Declares an exception type that adds no members to Exception.
 */
using System;

public class NotEnoughCoinsException : Exception
{

}
