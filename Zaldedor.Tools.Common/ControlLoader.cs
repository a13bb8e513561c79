/*
 * ControlID names a control by an assembly path, a type name and parameters. ControlLoader turns
 * one into a live control by loading that assembly and creating the named type.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Zaldedor.Tools.Common
{
    public class ControlID
    {
        public string Namespace { get; private set; }
        public string Name { get; private set; }
        public object[] Params { get; private set; }

        public ControlID(string nameSpace, string name, object[] Params)
        {
            Namespace = nameSpace;
            Name = name;
            this.Params = Params;
        }

        /// <summary>
        /// Two IDs match when Name, the parameter count and each parameter unboxed as int all
        /// agree. Namespace is not compared, and a parameter that is not a boxed int makes the cast
        /// throw.
        /// </summary>
        public override bool Equals(object obj)
        {
            ControlID other = (ControlID)obj;

            if (!Name.Equals(other.Name))
            {
                return false;
            }

            if (!Params.Count().Equals(other.Params.Count()))
            {
                return false;
            }

            for (int i = 0; i < Params.Count(); i++)
            {
                if ((int)Params[i] != (int)other.Params[i])
                {
                    return false;
                }
            }

            return true;
        }

    } //END: ControlID class

    public static class ControlLoader
    {
        /// <summary>
        /// Loads a control 
        /// </summary>
        /// <returns>A control</returns>
        public static Control Load(ControlID id)
        {
            // Namespace must be an assembly file path for LoadFrom, and Name must be the full type
            // name. Params is not passed to the constructor, so the type needs a parameterless
            // one.
            Assembly controlAssembly = Assembly.LoadFrom(id.Namespace);

            Type controlType = controlAssembly.GetType(id.Name);

            return (Control)Activator.CreateInstance(controlType);
        }

    } //END: Control Loader class

}
