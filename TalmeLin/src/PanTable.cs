/*
 * Holds one LcrTable entry: LR_Value for a side bus, W_Value for the centre.
 */
namespace TalmeLin
{

    public struct PanTable
    {
        public float LR_Value;
        public float W_Value;

        public PanTable(float lr, float w)
        {
            LR_Value = lr;
            W_Value = w;
        }
    }
}
