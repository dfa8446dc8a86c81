/*
 * Limits what a saved stream may hold to the map and unit types listed here. Any other type name
 * throws SerializationException instead of being created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

public class SaveBinder : SerializationBinder
{
    private static readonly Type[] SavedTypes = { typeof(Map), typeof(List<Unit>), typeof(Unit), typeof(MeleeUnit), typeof(RangedUnit), typeof(lich), typeof(Rogue) };

    public override Type BindToType(string assemblyName, string typeName)
    {
        // Only the full type name is compared and assemblyName is ignored, so a Map subclass with
        // any other name is still refused.
        Type type = SavedTypes.FirstOrDefault(t => t.FullName == typeName);
        if (type == null)
        {
            throw new SerializationException("Save.dat holds a type that is not part of a battle: " + typeName);
        }
        return type;
    }
}
