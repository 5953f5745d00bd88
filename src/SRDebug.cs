/*
 * Starts SRDebugger by requesting its console and debug services from SRServiceManager; Instance
 * returns the debug service the same way.
 */
using SRDebugger;
using SRDebugger.Services;
using SRF.Service;
using System;
using UnityEngine;

public static class SRDebug
{
    public const string Version = "1.8.2";

    public static IDebugService Instance
    {
        get { return SRServiceManager.GetService<IDebugService>(); }
    }

    public static void Init()
    {
        SRServiceManager.GetService<IConsoleService>();
        SRServiceManager.GetService<IDebugService>();

    }
}
