/*
 * Declares SystemAction, an empty class with no members.
 */
using UnityEngine;

public class SystemAction {
	
}
