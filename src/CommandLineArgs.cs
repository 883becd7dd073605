/*
 * Merges the process's command-line arguments with arguments added at runtime, so a flag can be
 * tested by name whatever its case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class CommandLineArgs {

    #region Additionals Arguments
    private static List<string> _additionnalArgs = new List<string>();
    #endregion

    #region Static Methods
    public static List<string> Args {
        get {
            return Environment.GetCommandLineArgs().ToList().Union(_additionnalArgs).ToList();
        }
        set { }
    }

    public static bool Contains(string arg) {
        // Each stored argument is lowercased and stripped of every dash, so Contains("autostart")
        // matches "-autostart" and "--AutoStart".
        return Args.Any(x => x.ToLower().Replace("-", "") == arg.ToLower());
    }

    public static void Add(string arg) {
        _additionnalArgs.Add(arg);
    }
    #endregion
}
