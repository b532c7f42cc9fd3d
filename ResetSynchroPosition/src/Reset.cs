/*
 * Moves two saved windows back to a visible spot by rewriting their registry entries under
 * HKEY_CURRENT_USER\synchro11.ini. It opens that key writable, then each of the Position60 and
 * SimTraf60 subkeys. Each one that exists gets X and Y of 0, height 500, width 650 and State 0. An
 * exception stops the run and only its message is printed.
 */
using System;
using Microsoft.Win32;

namespace ResetSynchroPosition
{
    class Reset
    {
        [STAThread]
        static void Main(string[] args)
        {
            RegistryKey key;
            RegistryKey parent;
            try
            {
                // If the parent key is missing, OpenSubKey returns null and the next call throws;
                // the catch prints the message and neither window is reset.
                parent = Registry.CurrentUser.OpenSubKey("synchro11.ini", true);
                // The writable flag lets SetValue work; a missing subkey gives null and is
                // skipped.
                key = parent.OpenSubKey("Position60", true);
                if (key != null)
                {
                    // Values are stored as strings, not as numbers.
                    key.SetValue("X", "0");
                    key.SetValue("Y", "0");
                    key.SetValue("H", "500");
                    key.SetValue("W", "650");
                    key.SetValue("State", "0");
                    key.Close();
                }
                key = parent.OpenSubKey("SimTraf60", true);
                if (key != null)
                {
                    key.SetValue("X", "0");
                    key.SetValue("Y", "0");
                    key.SetValue("H", "500");
                    key.SetValue("W", "650");
                    key.SetValue("State", "0");
                    key.Close();
                }
                parent.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
