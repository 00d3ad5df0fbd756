/*
 * Each Setting registers itself in Settings.settingsList on construction; that list drives the
 * settings file, reading and the log header.
 */
namespace GartaNor
{
	public class Setting
	{
		public string Name { get; set; } = "";
		public string Description { get; set; } = "";
		public SettingType Type { get; set; } = SettingType.Bool;
		public string[] Options { get; set; } = { "" };
		public object DefaultValue { get; set; }
		public object Value { get; set; }

		public Setting()
        {
			Settings.settingsList.Add(this);
        }
	}
}
