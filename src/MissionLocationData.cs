/*
 * A mission location as data: its id, its mission type and extra options by name (a cat rescue
 * keeps its cat skin there). options is never null.
 */
using System.Collections.Generic;

public class MissionLocationData {
	public string id;
	public MissionTypeId type;
	public Dictionary<string, string> options = new Dictionary<string, string>();
}
