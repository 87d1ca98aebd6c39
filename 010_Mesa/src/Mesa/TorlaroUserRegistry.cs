/*
 * Reads and writes string values for the current user, each under a subkey of one base key fixed
 * at construction. Every call opens its key, acts and closes it, so no handle is held between
 * calls. Write failures are caught and reported as false. Reads return false only when the subkey
 * is missing and otherwise let conversion errors escape.
 */
using Microsoft.Win32;
using System;

namespace Mesa
{
  /// <summary>
  /// Wraps HKEY_CURRENT_USER\Software\Torlaro\&lt;keyName&gt;. Each value lives in a subkey of
  /// that base key.
  /// </summary>
  public class TorlaroUserRegistry
  {
    private RegistryKey _baseRegistryKey = null;
    private string _key = null;

    public TorlaroUserRegistry(string keyName)
    {
      this._baseRegistryKey = Registry.CurrentUser;
      this._key = "Software\\Torlaro\\" + keyName;
      // Opens the base key, or creates it if missing, so that it exists before any value is
      // written. A failure is swallowed, and the constructor ignores the result.
      this.OpenKey(this._key);
    }

    private bool OpenKey(string keyName)
    {
      RegistryKey registryKey = null;
      try
      {
        registryKey = this._baseRegistryKey.OpenSubKey(keyName);
        if (registryKey == null)
          registryKey = Registry.CurrentUser.CreateSubKey(keyName);
      }
      catch (Exception ex)
      {
        return false;
      }
      finally
      {
        if (registryKey != null)
        {
          registryKey.Close();
          registryKey.Dispose();
        }
        registryKey = null;
      }
      return true;
    }

    public bool SetRegistryKeyValue(string keyName, string name, string value)
    {
      RegistryKey registryKey = null;
      try
      {
        // The subkey is opened writable because SetValue needs write access. A missing subkey is
        // created, together with any missing parent keys.
        registryKey = this._baseRegistryKey.OpenSubKey(this._key + "\\" + keyName, true);
        if (registryKey == null)
          registryKey = Registry.CurrentUser.CreateSubKey(this._key + "\\" + keyName);
        registryKey.SetValue(name, value);
      }
      catch (Exception ex)
      {
        // Any exception, such as denied access, yields false instead of propagating.
        return false;
      }
      finally
      {
        if (registryKey != null)
        {
          registryKey.Close();
          registryKey.Dispose();
        }
        registryKey = null;
      }
      return true;
    }

    /// <summary>
    /// The value name equals the subkey name. For example, key "Main" under "MRUFormPos" is
    /// Software\Torlaro\MRUFormPos\Main with a value named "Main".
    /// </summary>
    public bool SetRegistryKeyValue(string keyName, string value)
    {
      return this.SetRegistryKeyValue(keyName, keyName, value);
    }

    public bool SetRegistryKeyValue(string keyName, int value)
    {
      // Integers are stored as decimal text, which the int overloads of GetRegistryKeyValue parse
      // back.
      return this.SetRegistryKeyValue(keyName, value.ToString());
    }

    public bool GetRegistryKeyValue(string keyName, out string value)
    {
      return this.GetRegistryKeyValue(keyName, keyName, out value);
    }

    public bool GetRegistryKeyValue(string keyName, string name, out string value)
    {
      value = string.Empty;
      using (RegistryKey registryKey = this._baseRegistryKey.OpenSubKey(this._key + "\\" + keyName))
      {
        if (registryKey != null)
        {
          // An existing subkey returns true even when the value is missing, giving an empty
          // string. A stored value that is not a string makes the cast throw.
          value = (string) registryKey.GetValue(name, string.Empty);
          return true;
        }
      }
      return false;
    }

    public bool GetRegistryKeyValue(string keyName, string name, out int value)
    {
      value = 0;
      string value1;
      if (this.GetRegistryKeyValue(keyName, name, out value1))
      {
        // An empty or missing value returns false and leaves value at 0. Non-numeric text makes
        // Convert.ToInt32 throw a FormatException.
        if (value1 == string.Empty)
          return false;
        value = Convert.ToInt32(value1);
        return true;
      }
      return false;
    }

    public bool GetRegistryKeyValue(string keyName, out int value)
    {
      return this.GetRegistryKeyValue(keyName, keyName, out value);
    }
  }
}
