using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Round.Camera;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Brarorix.Host
{
    /// <summary>
    /// The player's input lines:
    /// click Type[#n].Method [args]  calls that public method of the n-th active component of that class (or of the
    ///                               object of that name), as its button would: through the button (or slider) that
    ///                               the scene wires to it, to every handler on the touched object; a pointer event's
    ///                               argument is the finger's screen position "x,y" (left out: where the finger is);
    /// show                          prints the open views with the texts and values of their widgets and their
    ///                               active images, and the round's camera mode and fog;
    /// wait seconds                  runs the frames of that game time.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// The type part is lazy and the method part holds no dot, so the last dot splits them:
        /// "Ui.MenuView#2.Open" gives type "Ui.MenuView", index 2 and method "Open".
        /// </summary>
        private static readonly Regex ClickTarget = new Regex(@"^(?<type>[\w.]+?)(#(?<index>\d+))?\.(?<method>\w+)$");

        /// <summary>The player's one finger, whose events the pointer handlers get, as Unity's EventSystem keeps one
        /// PointerEventData per touch and moves it with the finger.</summary>
        private static readonly PointerEventData Finger = new PointerEventData(null);

        /// <summary>
        /// Returns "" for an empty line and for a wait that ran; any other result is a message for
        /// the player.
        /// </summary>
        public static string Execute(string line)
        {
            // Quoted text stays one word, so an argument may hold spaces.
            List<string> words = Split(line);
            if (words.Count == 0)
                return "";
            switch (words[0])
            {
                case "click":
                    return words.Count < 2 ? "usage: click Type[#n].Method [args]" : Click(words[1], words.Skip(2).ToArray());
                case "show":
                    return Show();
                case "wait":
                    float seconds;
                    // The invariant culture reads "0.5" the same way under any system locale.
                    if (words.Count < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        return "usage: wait seconds";
                    EngineLoop.Run(seconds);
                    return "";
                default:
                    return "unknown command: " + words[0];
            }
        }

        private static string Click(string target, string[] arguments)
        {
            Match match = ClickTarget.Match(target);
            if (!match.Success)
                return "usage: click Type[#n].Method [args]";
            string typeName = match.Groups["type"].Value;
            // The index counts from 0, and no #n means the first match.
            int index = match.Groups["index"].Success ? int.Parse(match.Groups["index"].Value) : 0;
            string methodName = match.Groups["method"].Value;

            // in the order of the screen: root by root, each root's objects as they stand in its hierarchy
            MonoBehaviour[] components = Object.FindObjectsOfType<MonoBehaviour>().Select(component => component.transform.root).Distinct()
                .SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>())
                .Where(component => IsOfClass(component.GetType(), typeName)
                    || (component.name == typeName && component.GetType().GetMethods().Any(candidate => candidate.Name == methodName)))
                .ToArray();
            // FindObjectsOfType and GetComponentsInChildren without includeInactive see only
            // active objects, which is why the message says "no active". A component matches by
            // its class or any base class, by short or full name, or by an object name that equals
            // the type part when that object also has a method of that name.
            if (index >= components.Length)
                return "no active " + typeName + (index > 0 ? "#" + index : "");
            MonoBehaviour receiver = components[index];
            // Takes the first public method of that name in GetMethods order whose parameters
            // cover the given arguments. The remaining parameters must be optional or be a
            // PointerEventData that the finger fills.
            MethodInfo method = receiver.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(candidate => candidate.Name == methodName)
                .FirstOrDefault(candidate => arguments.Length <= candidate.GetParameters().Length
                    && candidate.GetParameters().Skip(arguments.Length).All(parameter => parameter.IsOptional || IsTouch(parameter)));
            if (method == null)
                return typeName + " has no public method " + methodName + " taking " + arguments.Length + " argument(s)";

            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                try
                {
                    // Parameters past the given arguments take the finger or their default value,
                    // so only a given argument can fail to parse.
                    values[i] = i < arguments.Length ? Parse(arguments[i], parameters[i].ParameterType)
                        : IsTouch(parameters[i]) ? Finger : parameters[i].DefaultValue;
                }
                catch (Exception)
                {
                    return "cannot read '" + arguments[i] + "' as " + parameters[i].ParameterType.Name;
                }
            }
            // An exception thrown inside the method is logged with its own stack, and the command
            // returns "", so a failing handler does not stop the input loop.
            try
            {
                return Touch(receiver, method, values);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
            return "";
        }

        /// <summary>What the touch reaches, as in Unity: a pointer event goes to every handler of it on the touched
        /// object; a method that a widget of the receiver calls, as its scene wires it, is reached through that widget
        /// (a button pressed and released, a slider moved to the value); any other method is called.</summary>
        private static string Touch(MonoBehaviour receiver, MethodInfo method, object[] values)
        {
            // The receiver's first event-system interface that declares a method of this name,
            // e.g. IPointerClickHandler for OnPointerClick.
            Type handler = receiver.GetType().GetInterfaces()
                .FirstOrDefault(type => typeof(IEventSystemHandler).IsAssignableFrom(type) && type.GetMethod(method.Name) != null);
            if (handler != null)
            {
                // Every handler on the object gets the event, not only the receiver, as in Unity.
                Send(receiver.gameObject, handler, method.Name, values);
                return "";
            }
            // Inactive children are searched too, so a wired widget that is hidden is reported
            // instead of its method being called directly.
            Selectable widget = receiver.GetComponentsInChildren<Selectable>(true).FirstOrDefault(candidate => Calls(candidate, receiver, method.Name));
            if (widget == null)
                method.Invoke(receiver, values);
            else if (!widget.gameObject.activeInHierarchy)
                return PathOf(widget.transform, receiver.transform) + " is not active";
            else if (widget is Slider && values.Length == 0)
                method.Invoke(receiver, values);
            else if (widget is Slider)
                ((Slider)widget).value = Convert.ToSingle(values[0], CultureInfo.InvariantCulture);
            else
                foreach (Type pointerEvent in new[] { typeof(IPointerDownHandler), typeof(IPointerUpHandler), typeof(IPointerClickHandler) })
                    Send(widget.gameObject, pointerEvent, pointerEvent.GetMethods()[0].Name, new object[] { Finger });
            return "";
        }

        /// <summary>The event to every component of the object that handles it, in their order.</summary>
        private static void Send(GameObject target, Type handler, string methodName, object[] values)
        {
            // In the order in which the components stand on the object.
            foreach (Component component in target.GetComponents(handler))
                handler.GetMethod(methodName).Invoke(component, values);
        }

        /// <summary>Whether the widget's event calls that method of the receiver, as the scene wires it.</summary>
        private static bool Calls(Selectable widget, MonoBehaviour receiver, string methodName)
        {
            // Only Button.onClick and Slider.onValueChanged are looked at, so methods behind any
            // other Selectable are called directly.
            UnityEventBase widgetEvent = widget is Button ? ((Button)widget).onClick : widget is Slider ? (UnityEventBase)((Slider)widget).onValueChanged : null;
            // Only persistent calls count. Listeners added in code at runtime are not seen.
            for (int i = 0; widgetEvent != null && i < widgetEvent.GetPersistentEventCount(); i++)
                if (widgetEvent.GetPersistentTarget(i) == receiver && widgetEvent.GetPersistentMethodName(i) == methodName)
                    return true;
            return false;
        }

        /// <summary>A pointer handler's event data, which the touch itself gives.</summary>
        private static bool IsTouch(ParameterInfo parameter)
        {
            return parameter.ParameterType == typeof(PointerEventData);
        }

        private static bool IsOfClass(Type type, string name)
        {
            for (Type current = type; current != null; current = current.BaseType)
                if (current.Name == name || current.FullName == name)
                    return true;
            return false;
        }

        private static object Parse(string text, Type type)
        {
            if (type == typeof(string))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            // Expects "x,y". The shared finger keeps this position for later touches that give
            // none.
            if (type == typeof(PointerEventData))
            {
                string[] position = text.Split(',');
                Finger.position = new Vector2(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture));
                return Finger;
            }
            // Other types go through Convert.ChangeType in the invariant culture, e.g. "1.5" to a
            // float.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static string Show()
        {
            StringBuilder screen = new StringBuilder();
            // A view is any active component that implements IView.
            foreach (MonoBehaviour view in Object.FindObjectsOfType<MonoBehaviour>().Where(component => component is IView))
            {
                screen.Append("[").Append(view.GetType().Name).Append("]").AppendLine();
                // Only active children are listed. Each component of an object gets its own line,
                // so a button's object can show both " [button]" and " [image]".
                foreach (Component widget in view.GetComponentsInChildren<Component>())
                {
                    string value = Describe(widget);
                    if (value != null)
                        screen.Append("  ").Append(PathOf(widget.transform, view.transform)).Append(value).AppendLine();
                }
            }
            // The round's camera: the mode it films in, and the fog it sees through.
            foreach (CameraManager camera in Object.FindObjectsOfType<CameraManager>().Where(camera => camera.GetCurrentMode() != null))
                screen.Append("[Camera] ").Append(camera.GetCurrentMode().GetName())
                    .Append(RenderSettings.fog ? string.Format(CultureInfo.InvariantCulture, ", fog {0:0.#}-{1:0.#} m",
                        RenderSettings.fogStartDistance, RenderSettings.fogEndDistance) : "")
                    .AppendLine();
            return screen.ToString().TrimEnd();
        }

        private static string Describe(Component widget)
        {
            if (widget is Text)
                return ": " + ((Text)widget).text;
            if (widget is InputField)
                return " (input): " + ((InputField)widget).text;
            if (widget is Slider)
                return " = " + ((Slider)widget).value.ToString(CultureInfo.InvariantCulture);
            if (widget is Toggle)
                return " = " + (((Toggle)widget).isOn ? "on" : "off");
            if (widget is Button)
                return ((Button)widget).interactable ? " [button]" : " [button, disabled]";
            // Images that are disabled are left out. A null result means the component is not
            // listed.
            if (widget is Image && ((Image)widget).enabled)
                return " [image]";
            return null;
        }

        /// <summary>
        /// Names from just below root down to the widget, joined by "/". When the widget is the
        /// root itself, its own name is used.
        /// </summary>
        private static string PathOf(Transform widget, Transform root)
        {
            List<string> names = new List<string>();
            for (Transform current = widget; current != null && current != root; current = current.parent)
                names.Insert(0, current.name);
            return names.Count == 0 ? widget.name : string.Join("/", names);
        }

        /// <summary>
        /// Quotes are dropped from a quoted word. A pair of empty quotes gives an empty word.
        /// </summary>
        private static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            foreach (Match word in Regex.Matches(line, "\"([^\"]*)\"|(\\S+)"))
                words.Add(word.Groups[1].Success ? word.Groups[1].Value : word.Groups[2].Value);
            return words;
        }
    }
}
