/*
 * Loads the config files and builds the hidden-object, mission and purchase sections of the shared
 * Configuration from them. Any exception is logged and swallowed, so sections not yet reached keep
 * their old values and startup goes on.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;

public class InitConfigCommand : EventCommand
{
    [Inject]
    public ConfigService configService { get; set; }
	[Inject]
	public Configuration configuration { get; set;  }

	public override void Execute()
	{
		Debug.Log("[InitConfigCommand] Init Config");
		try
		{
            configService.LoadConfigFiles();
            configuration.hiddenObject = Configuration.HiddenObject.FromConfigService(configService);
            configuration.mission = Configuration.Mission.FromConfigService(configService);
            configuration.purchases = Configuration.Purchase.FromConfigService(configService);
        }
        catch (Exception ex)
		{
			Debug.LogErrorFormat("[InitConfigCommand] Failed to load and initialize configuration, ex={0}", ex);
		}
	}
}
