/*
 * Declares two bitwise flag enums; in the first, Default is Access | Assign |
 * InstantiatedWithFixedConstructorSignature, which is 1 | 2 | 4 = 7.
 */
using System;

namespace Designer.Annotations {
  [Flags]
  public enum ImplicitUseKindFlags {
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8,
  }

  [Flags]
  public enum ImplicitUseTargetFlags {
    Default = Itself,
    Itself = 1,
    Members = 2,
    /// <summary>
    /// WithMembers is 1 | 2 = 3, so it matches a test for either Itself or Members.
    /// </summary>
    WithMembers = Itself | Members
  }
}
