/*
 * Marks a quest map node; all behaviour comes from WGInterfaceMapNode.
 */
using UnityEngine;

public class WGInterfaceMapNodeQuest : WGInterfaceMapNode {
	
}
