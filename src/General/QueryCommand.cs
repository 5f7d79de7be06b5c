/*
 * Carries a named query with its text, status and response.
 */
using System;

namespace WeldeVio.General
{
	public class QueryCommand
	{
		public String QueryName { get; set; }
		public String Query { get; set; }
		public String Status { get; set; }
		public String Response { get; set; }
	}
}
