/*
 * Plain mutable holder for a session's flag, position, length and context, with no logic.
 */
using Mosframe;
using UnityEngine;
internal class SessionState
{
	public bool IsActive;

	public int Position;

	public SessionContext Context;

	public int Length;
}
