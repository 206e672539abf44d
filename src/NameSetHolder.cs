/*
 * Holds one string set and hands out the same instance on every read.
 */
using System.Collections.Generic;

class NameSetHolder {
	private readonly HashSet<string> names = (
		new HashSet<string>()
	);

	public HashSet<string> Names {
		get {
			return names;
		}
	}
}
