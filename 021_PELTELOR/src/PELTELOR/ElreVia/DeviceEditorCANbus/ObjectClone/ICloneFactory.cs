namespace PELTELOR.ElreVia.DeviceEditorCANbus.ObjectClone
{
    /// <summary>
    /// Shallow variants leave the clone sharing referenced objects with the source, so changes
    /// through the clone reach the original. Deep variants copy those objects too.
    /// </summary>
    public interface ICloneFactory
    {
        // Provide cloneable methods for shallow copy of all reference fields of
        // provided object
        TCloned ShallowFieldClone<TCloned>( TCloned objectToClone );

        // Provide cloneable methods for shallow copy of all reference properties
        // of provided object
        TCloned ShallowPropertyClone<TCloned>( TCloned objectToClone );

        // Provide cloneable methods for deep copy of all reference fields of
        // provided object
        TCloned DeepFieldClone<TCloned>( TCloned objectToClone );

        // Provide cloneable methods for deep copy of all reference properties
        // of provided object
        TCloned DeepPropertyClone<TCloned>( TCloned objectToClone );
    }
}
