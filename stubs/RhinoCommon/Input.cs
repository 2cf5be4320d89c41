// Stand-in for Rhino's API: the command-line option prompt, read from standard input. A
// toggle's name flips it, an empty line is Enter, the end of input is Escape.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Input
{
    public enum GetResult { Cancel, Nothing, Option }
}

namespace Rhino.Input.Custom
{
    public class OptionToggle
    {
        public OptionToggle(bool initialValue, string offValue, string onValue)
        {
            CurrentValue = initialValue;
            OffValue = offValue;
            OnValue = onValue;
        }

        public bool CurrentValue { get; set; }
        public string OffValue { get; }
        public string OnValue { get; }
    }

    public class GetOption
    {
        private readonly List<(string Name, OptionToggle Toggle)> m_options = new List<(string, OptionToggle)>();
        private string m_prompt = "";
        private bool m_acceptNothing;

        public void SetCommandPrompt(string prompt) => m_prompt = prompt;

        public void AcceptNothing(bool enable) => m_acceptNothing = enable;

        public int AddOptionToggle(string englishName, ref OptionToggle toggleValue)
        {
            m_options.Add((englishName, toggleValue));
            return m_options.Count;
        }

        public GetResult Get()
        {
            while (true)
            {
                Console.Write(m_prompt + "( " + string.Join("  ", m_options.Select(o => o.Name + "=" + (o.Toggle.CurrentValue ? o.Toggle.OnValue : o.Toggle.OffValue))) + " ): ");
                string line = Console.In.ReadLine();
                if (line == null)
                    return GetResult.Cancel;

                line = line.Trim();
                if (line.Length == 0 && m_acceptNothing)
                    return GetResult.Nothing;

                // Only the whole option name, in any letter case, selects it here, where Rhino's
                // command line also accepts a shorter start of the name.
                var option = m_options.FirstOrDefault(o => string.Equals(o.Name, line, StringComparison.OrdinalIgnoreCase));
                if (option.Toggle != null)
                {
                    option.Toggle.CurrentValue = !option.Toggle.CurrentValue;
                    return GetResult.Option;
                }

                Console.WriteLine("Unknown command option \"" + line + "\".");
            }
        }
    }
}
