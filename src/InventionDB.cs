/*
 * Maps integer keys to per-level invention factor entries for one invention.
 */
using System.Collections.Generic;

public class InventionDB
{
	public Dictionary<int, InventionLvDB> Value = new Dictionary<int, InventionLvDB>();
} // class InventionDB
