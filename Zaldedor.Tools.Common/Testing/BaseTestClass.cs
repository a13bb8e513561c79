/*
 * Empty base class with only a parameterless constructor, for test classes.
 */
namespace Zaldedor.Tools.Common.Testing
{
    public class BaseTestClass
    {
        public BaseTestClass()
        {

        }

    }
}
