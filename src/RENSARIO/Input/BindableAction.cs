/*
 * Serializable pair of strings naming an action and a method.
 */
using System;

namespace RENSARIO.Input
{
	[Serializable]
	public struct BindableAction
	{
		public string action;
		public string method;
	}
}
