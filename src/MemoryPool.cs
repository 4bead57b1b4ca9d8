using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pool: Create makes inactive copies, NewItem hands out a free one (active),
/// RemoveItem takes it back (inactive), Dispose destroys them all.
/// </summary>
public class MemoryPool
{
	private class Item
	{
		public bool active;
		public GameObject gameObject;
	}

	private List<Item> table = new List<Item>();

	public void Create(GameObject original, int count)
	{
		for (int i = 0; i < count; i++)
		{
			Item item = new Item();
			item.active = false;
			item.gameObject = Object.Instantiate(original);
			item.gameObject.SetActive(false);
			table.Add(item);
		}
	}

	public GameObject NewItem()
	{
		for (int i = 0; i < table.Count; i++)
		{
			if (!table[i].active)
			{
				table[i].active = true;
				table[i].gameObject.SetActive(true);
				return table[i].gameObject;
			}
		}
		return null;
	}

	public void RemoveItem(GameObject gameObject)
	{
		for (int i = 0; i < table.Count; i++)
		{
			if (table[i].gameObject == gameObject)
			{
				table[i].active = false;
				gameObject.SetActive(false);
				break;
			}
		}
	}

	public void Dispose()
	{
		for (int i = 0; i < table.Count; i++)
		{
			if (table[i].gameObject != null)
				Object.Destroy(table[i].gameObject);
		}
		table.Clear();
	}
}
