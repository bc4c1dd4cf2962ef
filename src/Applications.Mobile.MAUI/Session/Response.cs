/*
 * Generic result holder pairing a ResultType with a typed value.
 */
using System;

namespace Applications.Mobile.MAUI.Session
{
	public class Response<T>
	{
		public ResultType Type { get; set; }

		public T Value { get; set; }
	}
}
