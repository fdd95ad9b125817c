/*
 * Keeps the pool of hidden-object items, the items currently in play and a history of item ids.
 * Each item is read from a JSON entry.
 */
using System;
using System.Collections.Generic;

public class HiddenObjects {

	public List<Item> availableItems = new List<Item>();

	public Item currentItem;
	public List<Item> currentItems = new List<Item>();
	public List<string> itemHistory = new List<string>();

	public class Item {
		public string id;
		public string roomId;
		public HiddenObjectSizeId size;

		public static Item FromJson (LitJson.JsonData data) {
			Item item = new Item();
			item.id = (string) data["id"];
			item.roomId = (string) data["roomId"];
			// Enum.Parse throws on a size string that names no HiddenObjectSizeId member.
			item.size = (HiddenObjectSizeId) Enum.Parse(typeof(HiddenObjectSizeId), (string) data["size"]);

			return item;
		}
	}
}
