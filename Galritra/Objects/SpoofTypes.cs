using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>Spoofs a byte value, encoded as StateVarsSwitch does.</summary>
    public class SpoofSwitch : SpoofMessage<byte, StateVarsSwitch>
    {
        public SpoofSwitch(BaseObject target) : base(target)
        {
        }

        protected override StateVarsSwitch NewSv(byte data)
        {
            return new StateVarsSwitch(data);
        }
    }

    /// <summary>Spoofs a byte value, encoded as StateVarsByte does.</summary>
    public class SpoofByte : SpoofMessage<byte, StateVarsByte>
    {
        public SpoofByte(BaseObject target) : base(target)
        {
        }

        protected override StateVarsByte NewSv(byte data)
        {
            return new StateVarsByte(data);
        }
    }

    /// <summary>Spoofs a ushort value, encoded as StateVarsSwitch16 does.</summary>
    public class SpoofSwitch16 : SpoofMessage<ushort, StateVarsSwitch16>
    {
        public SpoofSwitch16(BaseObject target) : base(target)
        {
        }

        protected override StateVarsSwitch16 NewSv(ushort data)
        {
            return new StateVarsSwitch16(data);
        }
    }

    /// <summary>Spoofs a float value, encoded as StateVarsGain does.</summary>
    public class SpoofGain : SpoofMessage<float, StateVarsGain>
    {
        public SpoofGain(BaseObject target) : base(target)
        {
        }

        protected override StateVarsGain NewSv(float data)
        {
            return new StateVarsGain(data);
        }
    }

    /// <summary>Spoofs a float value, encoded as StateVarsFreq does.</summary>
    public class SpoofFreq : SpoofMessage<float, StateVarsFreq>
    {
        public SpoofFreq(BaseObject target) : base(target)
        {
        }

        protected override StateVarsFreq NewSv(float data)
        {
            return new StateVarsFreq(data);
        }
    }

    /// <summary>Spoofs a float value, encoded as StateVarsQ does.</summary>
    public class SpoofQ : SpoofMessage<float, StateVarsQ>
    {
        public SpoofQ(BaseObject target) : base(target)
        {
        }

        protected override StateVarsQ NewSv(float data)
        {
            return new StateVarsQ(data);
        }
    }

    /// <summary>Spoofs a float value, encoded as StateVarsTime does.</summary>
    public class SpoofTime : SpoofMessage<float, StateVarsTime>
    {
        public SpoofTime(BaseObject target) : base(target)
        {
        }

        protected override StateVarsTime NewSv(float data)
        {
            return new StateVarsTime(data);
        }
    }

    /// <summary>Spoofs a float value, encoded as StateVarsDegree does.</summary>
    public class SpoofDegree : SpoofMessage<float, StateVarsDegree>
    {
        public SpoofDegree(BaseObject target) : base(target)
        {
        }

        protected override StateVarsDegree NewSv(float data)
        {
            return new StateVarsDegree(data);
        }
    }

    /// <summary>Spoofs a float value, encoded as StateVarsRatio does.</summary>
    public class SpoofRatio : SpoofMessage<float, StateVarsRatio>
    {
        public SpoofRatio(BaseObject target) : base(target)
        {
        }

        protected override StateVarsRatio NewSv(float data)
        {
            return new StateVarsRatio(data);
        }
    }

    /// <summary>Spoofs a float value, encoded as StateVarsPercentage does.</summary>
    public class SpoofPercentage : SpoofMessage<float, StateVarsPercentage>
    {
        public SpoofPercentage(BaseObject target) : base(target)
        {
        }

        protected override StateVarsPercentage NewSv(float data)
        {
            return new StateVarsPercentage(data);
        }
    }

    /// <summary>Spoofs a float value, encoded as StateVarsGain does.</summary>
    public class SpoofFloat : SpoofMessage<float, StateVarsGain>
    {
        public SpoofFloat(BaseObject target) : base(target)
        {
        }

        protected override StateVarsGain NewSv(float data)
        {
            return new StateVarsGain(data);
        }
    }

    /// <summary>Spoofs a string value, encoded as StateVarsString does.</summary>
    public class SpoofString : SpoofMessage<string, StateVarsString>
    {
        public SpoofString(BaseObject target) : base(target)
        {
        }

        protected override StateVarsString NewSv(string data)
        {
            return new StateVarsString(data);
        }
    }

    /// <summary>
    /// Spoofs a byte[] value, encoded as StateVarsBlock does. Data starts as a zeroed buffer of
    /// BufferSize bytes, which callers fill in place (a two-byte header and a safe block).
    /// </summary>
    public class SpoofBlock : SpoofMessage<byte[], StateVarsBlock>
    {
        /// <summary>Bytes of the buffer that Data starts as.</summary>
        public const int BufferSize = 256;

        public SpoofBlock(BaseObject target) : base(target)
        {
            Data = new byte[BufferSize];
        }

        protected override StateVarsBlock NewSv(byte[] data)
        {
            return new StateVarsBlock(data);
        }
    }

}
