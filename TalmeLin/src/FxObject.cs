/*
 * Audio object for one effect. It forwards messages to its base handler and offers the same
 * decibel-to-linear gain conversion as FxDriver, over a four-entry coefficient table.
 */
namespace TalmeLin
{
    using System;
    using System.Runtime.CompilerServices;

    using GalritraDataLib;

    using Microsoft.Practices.EnterpriseLibrary.Logging;

    using Galritra;
    using Galritra.Messages;
    using Galritra.Objects;

    public class FxObject : AudioObject
    {
        public const int GAIN_TYPE_MASTER = 0;

        public float[] vGainCoeffData = new[]
                                        {
                                            1.0f, 1.0f, 4.656613E-10f,
                                            2147483648.0f
                                        };

        #region Constructors

        public FxObject(DeviceManager dm) : base(dm) { }

        #endregion

        #region Properties

        public FxUnitObj FxParent { get; set; }

        #endregion

        #region Override Methods

        /// <summary>
        /// The base result is ignored, and 0 is always returned.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            base.EntryPointMessage(message);
            return 0;
        }

        #endregion

        #region Methods

        /// <summary>
        /// iType 0 to 3 indexes the table. Type 1 subtracts unity as GEQ does in FxDriver, so 0 dB
        /// gives 0. No pass-through type exists here.
        /// </summary>
        public float CalcGain(float fSetGain, int iType)
        {
            float value = (float)(Math.Exp(0.1151292546497023f * fSetGain) * vGainCoeffData[iType]);

            if (iType == 1)
            {
                value--;
            }
            return value;
        }

        #endregion
    }
}
