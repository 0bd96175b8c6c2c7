namespace GalritraDataLib
{
    /// <summary>
    /// Items of a surface layer library: what a custom layer places on each strip.
    /// </summary>
    public static class LayerLibItem
    {
        /// <summary>
        /// One strip of a layer: its kind, the channel or bus number and the name shown.
        /// </summary>
        public class Libitem
        {
            public enum Types
            {
                Input,
                Channel,
                Group,
                Bus,
                Busarray,
                Mixstrip,
                Mtx,
                VCA,
                LCRMeters,
                Monitorcontrol
            }

            public Types Type { get; set; }
            public int Number { get; set; }
            public string Name { get; set; }
        }
    }
}
