/*
 * Reads a PAM file path and MNEMO=address pairs from the command line and loads the file through
 * RSXPs2Interpreter with those pairs. It then prints one line per given mnemonic: its type and
 * unit, then either the range and default (numerical) or the value=mnemonic pairs (list or mixed),
 * then the current value. Every printed value passes through TransformRealValueToDisplayedValue,
 * so decimals and value mnemonics appear as the interpreter formats them. On a failed load it
 * prints a message and returns 1 without calling FinalizePam.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ps2Interpreter;

namespace Example
{
    /// <summary>
    /// The library's example: loads a PAM file and prints its known parameters
    /// </summary>
    class Program
    {
        /// <summary>
        /// Usage: Example &lt;pam file&gt; &lt;MNEMO=address&gt;...
        /// </summary>
        static int Main(string[] args)
        {
            // The indexer overwrites, so a mnemonic given twice keeps the last address given.
            Dictionary<string, ushort> dicoAddressByMnemo = new Dictionary<string, ushort>();
            // Starts at 1 because args[0] is the PAM file path, handed to InitializePam below.
            for (int iArg = 1; iArg < args.Length; iArg++)
            {
                // An argument ACC=100 splits into "ACC" and "100", giving the entry ACC → 100.
                string[] asPair = args[iArg].Split('=');
                dicoAddressByMnemo[asPair[0]] = ushort.Parse(asPair[1]);
            }
            RSXPs2Interpreter interpreter = new RSXPs2Interpreter();
            // The wrapper library is looked for next to the running executable, not in the current
            // directory.
            if (!interpreter.InitializePam(args[0], Path.Combine(AppContext.BaseDirectory, Wrapper.wrapperPath), dicoAddressByMnemo))
            {
                Console.WriteLine("cannot load " + args[0]);
                return 1;
            }
            foreach (string sMnemo in dicoAddressByMnemo.Keys)
            {
                Parameter.enumType eType = interpreter.getParameterType(sMnemo);
                string sLine = sMnemo + " " + eType + " " + interpreter.getParameterUnitId(sMnemo);
                if (eType == Parameter.enumType.NUMERICAL_TYPE)
                {
                    // Min, max and default are raw values, so each is turned into its displayed
                    // form, e.g. a raw 1234 with 2 decimals prints as 12.34.
                    sLine += " " + interpreter.TransformRealValueToDisplayedValue(sMnemo, interpreter.GetNumericalParameterMinValue(sMnemo))
                        + ".." + interpreter.TransformRealValueToDisplayedValue(sMnemo, interpreter.GetNumericalParameterMaxValue(sMnemo))
                        + " default ";
                    int iDefaultValue;
                    // A parameter without a default makes the call return false, and "none" is
                    // printed in place of a value.
                    sLine += interpreter.GetNumericalParameterDefaultValue(sMnemo, out iDefaultValue) ? interpreter.TransformRealValueToDisplayedValue(sMnemo, iDefaultValue) : "none";
                }
                else if (eType == Parameter.enumType.LIST_TYPE || eType == Parameter.enumType.MIXED_TYPE)
                {
                    // List and mixed parameters both get their value=mnemonic pairs, as
                    // GetParameterPossibleValues handles both types.
                    foreach (KeyValuePair<int, string> pair in interpreter.GetParameterPossibleValues(sMnemo))
                    {
                        sLine += " " + pair.Key + "=" + pair.Value;
                    }
                }
                int iCurrentValue;
                // The success flag is ignored; on a failed read iCurrentValue comes back as 0 and
                // 0 is what gets formatted.
                interpreter.GetParameterCurrentValue(sMnemo, out iCurrentValue);
                Console.WriteLine(sLine + " current " + interpreter.TransformRealValueToDisplayedValue(sMnemo, iCurrentValue));
            }
            // Releases the native instance and empties the interpreter's parameter map once every
            // line is printed.
            interpreter.FinalizePam();
            return 0;
        }
    }
}
