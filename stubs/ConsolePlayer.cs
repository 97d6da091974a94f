// Stand-in for Unity's renderer and touch input: prints the top layer of the screen as text and reads commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Every active object with an enabled Canvas is a layer; the top layer is the last one in hierarchy
    /// pre-order. A layer lists its active texts and numbered buttons, nested layers left out.
    /// </summary>
    public static class ConsolePlayer
    {
        private static readonly List<Button> s_Buttons = new List<Button>();
        private static readonly List<string> s_Labels = new List<string>();

        private static bool IsLayer(GameObject go)
        {
            Canvas canvas = go.GetComponent<Canvas>();
            return canvas != null && canvas.enabled;
        }

        /// <summary>
        /// The top layer is the last enabled Canvas met in hierarchy pre-order, so a canvas later
        /// in the tree covers earlier ones whatever their sorting order; Unity draws screen-space
        /// canvases by their sorting order instead.
        /// </summary>
        private static GameObject TopLayer()
        {
            GameObject top = null;
            var stack = new Stack<Transform>();
            for (int i = Engine.Roots.Count - 1; i >= 0; i--)
            {
                stack.Push(Engine.Roots[i].transform);
            }
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (IsLayer(t.gameObject))
                {
                    top = t.gameObject;
                }
                for (int i = t.childCount - 1; i >= 0; i--)
                {
                    stack.Push(t.GetChild(i));
                }
            }
            return top;
        }

        private static bool Shown(Behaviour b)
        {
            return b != null && b.isActiveAndEnabled;
        }

        /// <summary>The non-empty active texts under t, in hierarchy order.</summary>
        private static void CollectTexts(Transform t, List<string> texts)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            Text text = t.GetComponent<Text>();
            if (Shown(text) && text.text.Trim().Length > 0)
            {
                texts.Add(text.text.Trim());
            }
            foreach (Transform child in t)
            {
                CollectTexts(child, texts);
            }
        }

        private static void List(Transform t, bool root, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            // An enabled Canvas nested inside the layer is skipped with everything under it,
            // whereas in Unity a nested canvas still draws as part of its parent's screen.
            if (!go.activeInHierarchy || (!root && IsLayer(go)))
            {
                return;
            }
            Button button = go.GetComponent<Button>();
            InputField input = go.GetComponent<InputField>();
            Dropdown dropdown = go.GetComponent<Dropdown>();
            if (Shown(button))
            {
                var texts = new List<string>();
                CollectTexts(t, texts);
                s_Buttons.Add(button);
                s_Labels.Add(texts.Count > 0 ? string.Join(" ", texts).Replace('\n', ' ') : go.name);
                sb.Append('[').Append(s_Buttons.Count).Append("] ").AppendLine(s_Labels[s_Labels.Count - 1]);
                return;
            }
            if (Shown(input))
            {
                sb.Append("[type] ").AppendLine(input.text);
                return;
            }
            if (Shown(dropdown))
            {
                sb.Append("[pick]");
                for (int i = 0; i < dropdown.options.Count; i++)
                {
                    sb.Append(i == dropdown.value ? " *" : " ").Append(i + 1).Append('.').Append(dropdown.options[i].text);
                }
                sb.AppendLine();
                return;
            }
            Text text = go.GetComponent<Text>();
            if (Shown(text) && text.text.Trim().Length > 0)
            {
                sb.AppendLine(text.text.Trim());
            }
            Image image = go.GetComponent<Image>();
            if (Shown(image) && (image.fillAmount < 1f || (t.parent != null && t.parent.name == "Frame")))
            {
                int filled = (int)Math.Round(image.fillAmount * 10);
                sb.Append('[').Append('#', filled).Append('-', 10 - filled).AppendLine("]");
            }
            foreach (Transform child in t)
            {
                List(child, false, sb);
            }
        }

        private static string Render()
        {
            s_Buttons.Clear();
            s_Labels.Clear();
            GameObject top = TopLayer();
            if (top == null)
            {
                return "(nothing on screen)";
            }
            var sb = new StringBuilder();
            List(top.transform, true, sb);
            return Regex.Replace(sb.ToString(), "</?(b|i|color|size)(=[^>]*)?>", "").TrimEnd();
        }

        /// <summary>Runs frames until idle, then returns the top layer as text.</summary>
        public static string Screen()
        {
            Engine.RunUntilIdle();
            return Render();
        }

        /// <summary>Taps button n (1-based, as Screen numbers them).</summary>
        public static void Click(int n)
        {
            Screen();
            if (n < 1 || n > s_Buttons.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(n), "No button " + n + " on the screen.");
            }
            s_Buttons[n - 1].Press();
        }

        /// <summary>Taps the first button of the top layer whose label contains label.</summary>
        public static void Click(string label)
        {
            string screen = Screen();
            int index = s_Labels.FindIndex(l => l.Contains(label));
            if (index < 0)
            {
                throw new InvalidOperationException("No button '" + label + "' on the screen:\n" + screen);
            }
            s_Buttons[index].Press();
        }

        /// <summary>Fills the top layer's first active input field.</summary>
        public static void Type(string text)
        {
            Find<InputField>().text = text;
        }

        /// <summary>Chooses option n (1-based) of the top layer's first active dropdown.</summary>
        public static void Pick(int n)
        {
            Dropdown dropdown = Find<Dropdown>();
            if (n < 1 || n > dropdown.options.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(n), "No option " + n + ".");
            }
            dropdown.value = n - 1;
        }

        private static T Find<T>() where T : Object
        {
            Engine.RunUntilIdle();
            GameObject top = TopLayer();
            T found = top == null ? null : top.transform.FindInTree<T>(false);
            if (found == null)
            {
                throw new InvalidOperationException("No " + typeof(T).Name + " on the screen.");
            }
            return found;
        }

        /// <summary>
        /// Prints screens and reads commands (a number taps, `type TEXT`, `pick N`, `quit`) until the
        /// input ends or the application quits.
        /// </summary>
        public static void Run(TextReader input, TextWriter output)
        {
            bool echo = input != Console.In || Console.IsInputRedirected;
            Engine.QuitRequested = false;
            while (!Engine.QuitRequested)
            {
                try
                {
                    string screen = Screen();
                    if (Engine.QuitRequested)
                    {
                        break;
                    }
                    output.WriteLine(screen);
                    output.WriteLine("----");
                    string line = input.ReadLine();
                    if (line == null)
                    {
                        // The end of input closes the game as closing the window would.
                        Application.Quit();
                        break;
                    }
                    line = line.Trim();
                    if (echo)
                    {
                        output.WriteLine("> " + line);
                    }
                    if (line == "quit")
                    {
                        Application.Quit();
                    }
                    else if (int.TryParse(line, out int n))
                    {
                        Click(n);
                    }
                    else if (line.StartsWith("type "))
                    {
                        Type(line.Substring(5));
                    }
                    else if (line.StartsWith("pick ") && int.TryParse(line.Substring(5), out int option))
                    {
                        Pick(option);
                    }
                    else if (line.Length > 0)
                    {
                        output.WriteLine("commands: N (tap button N), type TEXT, pick N, quit");
                    }
                }
                catch (Exception e)
                {
                    output.WriteLine("! " + e.GetType().Name + ": " + e.Message);
                    Console.Error.WriteLine(e);
                }
            }
        }
    }
}
