using System;

// An inspector hint: the field shows only when the named bool is set. Nothing to do outside the editor.
[AttributeUsage(AttributeTargets.Field)]
public class ShowIfBoolAttribute : Attribute {
    public ShowIfBoolAttribute(string boolName) {
    }
}
