/*
 * Registers a COM class in the registry's classes root, mapping a class ID to a managed type that
 * mscoree.dll loads from a named assembly. Main prints a banner and the process bitness, and stops
 * early in a 32-bit process. Otherwise it writes the class keys and prints success. GetVersion
 * feeds both the banner and the registered assembly name, so the registered version always matches
 * this program's own.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using RegisterOxygeneX64.Properties;

namespace RegisterOxygeneX64 {
  class ConsoleApp {
    public static void Main() {
      Console.WriteLine(Resources.Banner, GetVersion());
      // IntPtr.Size is 4 or 8 bytes, so this prints 32 or 64.
      Console.WriteLine("  " + Resources.SystemBitness, (IntPtr.Size * 8).ToString());

      if (IntPtr.Size * 8 == 32) {
        // we only deal with 64-bit hosts. VS (except for 2010, which we don't support) are always 32-bit processes anyway
        return;
      }

      // CreateSubKey opens an existing key, so a rerun overwrites the values instead of failing.
      using (RegistryKey clsidKey = Registry.ClassesRoot.CreateSubKey("CLSID\\{3A176F54-4595-432A-93BB-341BFBD6859C}")) {
        clsidKey.SetValue("", "BranoMex.Oxygene.VisualStudio.ExpressionEvaluator.OxygeneExpressionEvaluator");
        using (RegistryKey subkey = clsidKey.CreateSubKey("InprocServer32")) {
          subkey.SetValue("", "mscoree.dll");
          subkey.SetValue("ThreadingModel", "Both");
          subkey.SetValue("Class", "BranoMex.Oxygene.VisualStudio.ExpressionEvaluator.OxygeneExpressionEvaluator");
          subkey.SetValue("Assembly",
            "BranoMex.Oxygene.VisualStudio.ExpressionEvaluator, Version=" + GetVersion() + ", Culture=neutral, PublicKeyToken=3df3cad1b7aa5098");
          subkey.SetValue("RuntimeVersion", "v2.0.50727");
        }
        using (RegistryKey subkey = clsidKey.CreateSubKey("ProgID")) {
          subkey.SetValue("", "BranoMex.Oxygene.VisualStudio.ExpressionEvaluator.OxygeneExpressionEvaluator");
        }
      }

      Console.WriteLine("  " + Resources.Success);
    }

    static string GetVersion() {
      var name = typeof(ConsoleApp).Assembly.GetName();
      return name.Version.Major.ToString() + "." + name.Version.Minor.ToString() + "." + name.Version.Build.ToString() + "." + name.Version.Revision.ToString();
    }
  }
}
