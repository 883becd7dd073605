// Stand-in for the host program's communication classes: the handler holds its modules, a module its
// name and its parameters by Id, and a parameter what its constructor is given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DictionaryStringString : Dictionary<string, string> { }

public enum ParameterStatusType { COMPUTABLE }

public enum ParameterUIComponentType { TEXT }

public abstract class AParameter
{
    public enum Type { RESULTPARAMETER }
}

public class CommunicationParameter : AParameter
{
    private static int lastId;

    public readonly int Id = ++lastId;
    public readonly DictionaryStringString Name;
    public readonly ParameterStatusType Status;
    public readonly ParameterUIComponentType UIComponentType;
    public readonly string Group;
    public readonly object DefaultValue;
    public readonly string MinValue;
    public readonly string MaxValue;
    public readonly List<Object> UIComponents;
    public readonly object Options;
    public readonly bool Visible;
    public readonly Type ParameterType;
    public readonly string Prefix;
    public readonly string Suffix;
    public readonly bool Required;
    public readonly int Order;

    public CommunicationParameter(DictionaryStringString name, ParameterStatusType status, ParameterUIComponentType uiComponentType,
        string group, object defaultValue, string minValue, string maxValue, List<Object> uiComponents, object options,
        bool visible, Type type, string prefix, string suffix, bool required, int order)
    {
        Name = name;
        Status = status;
        UIComponentType = uiComponentType;
        Group = group;
        DefaultValue = defaultValue;
        MinValue = minValue;
        MaxValue = maxValue;
        UIComponents = uiComponents;
        Options = options;
        Visible = visible;
        ParameterType = type;
        Prefix = prefix;
        Suffix = suffix;
        Required = required;
        Order = order;
    }

    /// <summary>
    /// The text of the Text among its UI components.
    /// </summary>
    public string Value => UIComponents.OfType<Text>().Select(t => t.text).FirstOrDefault();
}

public class CommunicationModule
{
    public readonly string Name;
    public readonly Dictionary<int, CommunicationParameter> Parameters;

    public CommunicationModule(string name, Dictionary<int, CommunicationParameter> parameters)
    {
        Name = name;
        Parameters = parameters ?? new Dictionary<int, CommunicationParameter>();
    }
}

public class CommunicationManagerHandler : MonoBehaviour
{
    public List<CommunicationModule> CommunicationModules = new List<CommunicationModule>();

    public void AddCommunicationModule(CommunicationModule module)
    {
        CommunicationModules.Add(module);
    }
}
