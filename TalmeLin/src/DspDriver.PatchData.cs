///<summary>
/// Defines the Cpu Interactions required to operate and configure an Audio Rack.
/// <para/>
/// This file conatins all of the methods required for a user to interact with the Dsp using the Cpu.
/// </summary>

using System;

namespace TalmeLin
{
    public partial class DspDriver
    {
        #region Patch Data structures

        /// <summary>
        /// Allow the user to set input patch data to the dsp from a channel number using the structure
        /// </summary>
        public struct InputPatchData
        {
            #region Public Members

            // Holds the Patch Data
            public ushort PatchData { get; set; }
            #endregion //Public Members

            #region Constructors
            /// <summary>
            /// Constructor to be able to pass in a channel number and then initialise the structure
            /// </summary>
            public InputPatchData(InputSharkData IpPatchData)
            {
                this.PatchData = (UInt16)IpPatchData;
            }
            #endregion //Constructors
        }

        /// <summary>
        /// Allow the user to set output patch data to the dsp from a channel number using the structure
        /// </summary>
        public struct OutputPatchData
        {
            #region Public Members

            // Holds the Patch Data
            public UInt16 PatchData { get; set; }
            #endregion //Public Members

            #region Constructors
            /// <summary>
            /// Constructor to be able to pass in a channel number and then initialise the structure
            /// </summary>
            public OutputPatchData(OutputSharkData IpPatchData)
            {
                // The cast to a 16-bit value happens only here. PatchData keeps just that number,
                // so code reading it back gets a UInt16 rather than an OutputSharkData.
                // InputPatchData and OutputPatchData are distinct types, so a method taking one
                // will not accept the other, even though both hold a single UInt16.
                this.PatchData = (UInt16)IpPatchData;
            }
            #endregion //Constructors
        }

        /// <summary>
        /// Allow the user to set 48 bus mixer number using the structure
        /// </summary>
        public struct BusToMixerData
        {
            #region Public Members

            // Holds the mixer number and mixer block
            public ushort m_MixerNumber;
            /// <summary>
            /// Both fields are public and mutable, so a copy can be changed without going through
            /// the constructor. default(BusToMixerData) gives block 0 and number 0.
            /// </summary>
            public ushort m_MixerBlock;
            #endregion //Public Members

            #region Constructors
            /// <summary>
            /// Constructor to be able to pass in a mixer number and then initialise the structure
            /// </summary>
            public BusToMixerData(UInt16 MixerBlock, UInt16 MixerNumber)
            {
                // The constructor takes the block first and the number second, the reverse of the
                // field order, so positional callers must write BusToMixerData(block, number).
                // Both casts change nothing, because each argument is already UInt16.
                this.m_MixerNumber = (UInt16)MixerNumber;
                this.m_MixerBlock = (UInt16)MixerBlock;
            }
            #endregion //Constructors
        }

        /// <summary>
        /// Enums for the bus to mixer settings for each of the different mode options
        /// </summary>
        public enum BusToMixerDataOffset24: ushort 
        {
            /// <summary>
            /// Values 0 to 7 are eight named outputs and the numbered buses follow from 8, so BusN
            /// equals N plus 7. For example, Bus10 is 17 and Bus24, the last member, is 31, giving
            /// 32 values from 0 to 31.
            /// </summary>
            LeftMain                = 0,
            RightMain               = 1,
            CentreMain              = 2,
            LeftMon                 = 3,
            RightMon                = 4,
            WedgeMon                = 5,
            LeftPhones              = 6,
            RightPhones             = 7,
                                    
            /// <summary>
            /// The numbered buses begin right after the eight named outputs. Code turning a bus
            /// number into this enum must add 7, not subtract 1 as in BusToMixerDataOffset30.
            /// </summary>
            Bus01                   = 8,
            Bus02                   = 9,
            Bus03                   = 10,
            Bus04                   = 11,
            Bus05                   = 12,
            Bus06                   = 13,
            Bus07                   = 14,
            Bus08                   = 15,
            Bus09                   = 16,
            Bus10                   = 17,
            Bus11                   = 18,
            Bus12                   = 19,
            Bus13                   = 20,
            Bus14                   = 21,
            Bus15                   = 22,
            Bus16                   = 23,
            Bus17                   = 24,
            Bus18                   = 25,
            Bus19                   = 26,
            Bus20                   = 27,
            Bus21                   = 28,
            Bus22                   = 29,
            Bus23                   = 30,
            Bus24                   = 31
        };

        /// <summary>
        /// Enums for the bus to mixer settings for each of the different mode options
        /// </summary>
        public enum BusToMixerDataOffset30 : ushort
        {
            /// <summary>
            /// Here the numbered buses start at 0, so BusN equals N minus 1 (Bus10 is 9). This
            /// gives the same 32-value range, 0 to 31, as BusToMixerDataOffset24, but in a
            /// different order, so a value cast between the two lands on a different name.
            /// </summary>
            Bus01 = 0,
            Bus02 = 1,
            Bus03 = 2,
            Bus04 = 3,
            Bus05 = 4,
            Bus06 = 5,
            Bus07 = 6,
            Bus08 = 7,
            Bus09 = 8,
            Bus10 = 9,
            Bus11 = 10,
            Bus12 = 11,
            Bus13 = 12,
            Bus14 = 13,
            Bus15 = 14,
            Bus16 = 15,
            Bus17 = 16,
            Bus18 = 17,
            Bus19 = 18,
            Bus20 = 19,
            Bus21 = 20,
            Bus22 = 21,
            Bus23 = 22,
            Bus24 = 23,
            Bus25 = 24,
            Bus26 = 25,
            Bus27 = 26,
            Bus28 = 27,
            Bus29 = 28,
            Bus30 = 29,
            /// <summary>
            /// The phones pair takes the last two slots, 30 and 31, after Bus30. In the layouts
            /// that open with named outputs it sits at 6 and 7 instead.
            /// </summary>
            LeftPhones = 30,
            RightPhones = 31
        };

        /// <summary>
        /// Enums for the bus to mixer settings for each of the different mode options
        /// </summary>
        public enum BusToMixerDataOffset48 : ushort
        {
            /// <summary>
            /// Opens with the same eight named outputs at 0 to 7 as BusToMixerDataOffset24, so BusN
            /// is again N plus 7 (Bus48 is 55).
            /// </summary>
            LeftMain                = 0,
            RightMain               = 1,
            CentreMain              = 2,
            LeftMon                 = 3,
            RightMon                = 4,
            WedgeMon                = 5,
            LeftPhones              = 6,
            RightPhones             = 7,

            Bus01 = 8,
            Bus02 = 9,
            Bus03 = 10,
            Bus04 = 11,
            Bus05 = 12,
            Bus06 = 13,
            Bus07 = 14,
            Bus08 = 15,
            Bus09 = 16,
            Bus10 = 17,
            Bus11 = 18,
            Bus12 = 19,
            Bus13 = 20,
            Bus14 = 21,
            Bus15 = 22,
            Bus16 = 23,
            Bus17 = 24,
            Bus18 = 25,
            Bus19 = 26,
            Bus20 = 27,
            Bus21 = 28,
            Bus22 = 29,
            Bus23 = 30,
            Bus24 = 31,
            /// <summary>
            /// The list continues past Bus48 to Bus56 at 63, so the full range is 64 values, 0 to
            /// 63. Every value matches the same-named member of BusToMixerDataOffset56.
            /// </summary>
            Bus25 = 32,
            Bus26 = 33,
            Bus27 = 34,
            Bus28 = 35,
            Bus29 = 36,
            Bus30 = 37,
            Bus31 = 38,
            Bus32 = 39,
            Bus33 = 40,
            Bus34 = 41,
            Bus35 = 42,
            Bus36 = 43,
            Bus37 = 44,
            Bus38 = 45,
            Bus39 = 46,
            Bus40 = 47,
            Bus41 = 48,
            Bus42 = 49,
            Bus43 = 50,
            Bus44 = 51,
            Bus45 = 52,
            Bus46 = 53,
            Bus47 = 54,
            Bus48 = 55,
            Bus49 = 56,
            Bus50 = 57,
            Bus51 = 58,
            Bus52 = 59,
            Bus53 = 60,
            Bus54 = 61,
            Bus55 = 62,
            Bus56 = 63
        };

        /// <summary>
        /// Enums for the bus to mixer settings for each of the different mode options
        /// </summary>
        public enum BusToMixerDataOffset54: ushort 
        {
            /// <summary>
            /// Numbered buses start at 0, so BusN equals N minus 1 (Bus54 is 53). LeftPhones and
            /// RightPhones follow at 54 and 55, giving 56 values from 0 to 55.
            /// </summary>
            Bus01                   = 0,
            Bus02                   = 1,
            Bus03                   = 2,
            Bus04                   = 3,
            Bus05                   = 4,
            Bus06                   = 5,
            Bus07                   = 6,
            Bus08                   = 7,
            Bus09                   = 8,
            Bus10                   = 9,
            Bus11                   = 10,
            Bus12                   = 11,
            Bus13                   = 12,
            Bus14                   = 13,
            Bus15                   = 14,
            Bus16                   = 15,
            Bus17                   = 16,
            Bus18                   = 17,
            Bus19                   = 18,
            Bus20                   = 19,
            Bus21                   = 20,
            Bus22                   = 21,
            Bus23                   = 22,
            Bus24                   = 23,
            Bus25                   = 24,
            Bus26                   = 25,
            Bus27                   = 26,
            Bus28                   = 27,
            Bus29                   = 28,
            Bus30                   = 29,
            Bus31                   = 30,
            Bus32                   = 31,
            Bus33                   = 32,
            Bus34                   = 33,
            Bus35                   = 34,
            Bus36                   = 35,
            Bus37                   = 36,
            Bus38                   = 37,
            Bus39                   = 38,
            Bus40                   = 39,
            Bus41                   = 40,
            Bus42                   = 41,
            Bus43                   = 42,
            Bus44                   = 43,
            Bus45                   = 44,
            Bus46                   = 45,
            Bus47                   = 46,
            Bus48                   = 47,
            Bus49                   = 48,
            Bus50                   = 49,
            Bus51                   = 50,
            Bus52                   = 51,
            Bus53                   = 52,
            Bus54                   = 53,
            LeftPhones              = 54,
            RightPhones             = 55
        };

        /// <summary>
        /// Enums for the bus to mixer settings for each of the different mode options
        /// </summary>
        public enum BusToMixerDataOffset56 : ushort
        {
            /// <summary>
            /// Named outputs sit at 0 to 7 and Bus01 to Bus56 at 8 to 63, the same name for name
            /// and value as BusToMixerDataOffset48. A cast between those two enums by numeric value
            /// lands on the same-named member.
            /// </summary>
            LeftMain                = 0,
            RightMain               = 1,
            CentreMain              = 2,
            LeftMon                 = 3,
            RightMon                = 4,
            WedgeMon                = 5,
            LeftPhones              = 6,
            RightPhones             = 7,

            Bus01 = 8,
            Bus02 = 9,
            Bus03 = 10,
            Bus04 = 11,
            Bus05 = 12,
            Bus06 = 13,
            Bus07 = 14,
            Bus08 = 15,
            Bus09 = 16,
            Bus10 = 17,
            Bus11 = 18,
            Bus12 = 19,
            Bus13 = 20,
            Bus14 = 21,
            Bus15 = 22,
            Bus16 = 23,
            Bus17 = 24,
            Bus18 = 25,
            Bus19 = 26,
            Bus20 = 27,
            Bus21 = 28,
            Bus22 = 29,
            Bus23 = 30,
            Bus24 = 31,
            Bus25 = 32,
            Bus26 = 33,
            Bus27 = 34,
            Bus28 = 35,
            Bus29 = 36,
            Bus30 = 37,
            Bus31 = 38,
            Bus32 = 39,
            Bus33 = 40,
            Bus34 = 41,
            Bus35 = 42,
            Bus36 = 43,
            Bus37 = 44,
            Bus38 = 45,
            Bus39 = 46,
            Bus40 = 47,
            Bus41 = 48,
            Bus42 = 49,
            Bus43 = 50,
            Bus44 = 51,
            Bus45 = 52,
            Bus46 = 53,
            Bus47 = 54,
            Bus48 = 55,
            Bus49 = 56,
            Bus50 = 57,
            Bus51 = 58,
            Bus52 = 59,
            Bus53 = 60,
            Bus54 = 61,
            Bus55 = 62,
            Bus56 = 63
        };

        /// <summary>
        /// Enums for the bus to mixer settings for each of the different mode options
        /// </summary>
        public enum BusToMixerDataOffset62 : ushort
        {
            /// <summary>
            /// Numbered buses start at 0, so BusN equals N minus 1 (Bus62 is 61). The phones pair
            /// at 62 and 63 fills the top of a 64-value range, 0 to 63.
            /// </summary>
            Bus01 = 0,
            Bus02 = 1,
            Bus03 = 2,
            Bus04 = 3,
            Bus05 = 4,
            Bus06 = 5,
            Bus07 = 6,
            Bus08 = 7,
            Bus09 = 8,
            Bus10 = 9,
            Bus11 = 10,
            Bus12 = 11,
            Bus13 = 12,
            Bus14 = 13,
            Bus15 = 14,
            Bus16 = 15,
            Bus17 = 16,
            Bus18 = 17,
            Bus19 = 18,
            Bus20 = 19,
            Bus21 = 20,
            Bus22 = 21,
            Bus23 = 22,
            Bus24 = 23,
            Bus25 = 24,
            Bus26 = 25,
            Bus27 = 26,
            Bus28 = 27,
            Bus29 = 28,
            Bus30 = 29,
            Bus31 = 30,
            Bus32 = 31,
            Bus33 = 32,
            Bus34 = 33,
            Bus35 = 34,
            Bus36 = 35,
            Bus37 = 36,
            Bus38 = 37,
            Bus39 = 38,
            Bus40 = 39,
            Bus41 = 40,
            Bus42 = 41,
            Bus43 = 42,
            Bus44 = 43,
            Bus45 = 44,
            Bus46 = 45,
            Bus47 = 46,
            Bus48 = 47,
            Bus49 = 48,
            Bus50 = 49,
            Bus51 = 50,
            Bus52 = 51,
            Bus53 = 52,
            Bus54 = 53,
            Bus55 = 54,
            Bus56 = 55,
            Bus57 = 56,
            Bus58 = 57,
            Bus59 = 58,
            Bus60 = 59,
            Bus61 = 60,
            Bus62 = 61,
            /// <summary>
            /// Of the six bus layouts, three put the phones pair last (the 30, 54 and 62 enums).
            /// The other three (24, 48 and 56) place it at 6 and 7, behind the main and monitor
            /// outputs.
            /// </summary>
            LeftPhones = 62,
            RightPhones = 63
        };

        /// <summary>
        /// Enums for the channel mapping settings for each of the different mode options
        /// </summary>
        public enum DspChannelMapping24 : ushort
        {
            /// <summary>
            /// Values run in repeating blocks of twelve: eight input channels, then four outputs.
            /// Input channel n sits at 12 times ((n minus 1) divided by 8, rounded down) plus (n
            /// minus 1) modulo 8. For IP_Channel_20 that is 12 times 2 plus 3, which is 27. Sixteen
            /// blocks give 192 values, 0 to 191, holding inputs 1 to 128.
            /// </summary>
            IP_Channel_1            = 0 ,
			IP_Channel_2            = 1 ,
			IP_Channel_3            = 2 ,
			IP_Channel_4            = 3 ,
			IP_Channel_5            = 4 ,
			IP_Channel_6            = 5 ,
			IP_Channel_7            = 6 ,
			IP_Channel_8            = 7 ,
			/// <summary>
			/// The four output slots of the first block, 8 to 11, hold named outputs instead of
			/// numbered ones.
			/// </summary>
			OP_Channel_Left         = 8 ,
			OP_Channel_Centre       = 9 ,
			OP_Channel_Right        = 10,
			OP_Channel_Monitor_Left = 11, 
			IP_Channel_9            = 12, 
			IP_Channel_10           = 13, 
			IP_Channel_11           = 14, 
			IP_Channel_12           = 15, 
			IP_Channel_13           = 16, 
			IP_Channel_14           = 17, 
			IP_Channel_15           = 18, 
			IP_Channel_16           = 19, 
			/// <summary>
			/// The second block's output slots, 20 to 23, also hold named outputs. This completes
			/// the eight named outputs that come before any numbered output.
			/// </summary>
			OP_Channel_Monitor_Right= 20, 
			OP_Channel_Monitor_Wedge= 21, 
			OP_Channel_Monitor_Phones_Left=22,
			OP_Channel_Monitor_Phones_Right = 23,
			IP_Channel_17= 24,
			IP_Channel_18= 25,
			IP_Channel_19= 26,
			IP_Channel_20= 27,
			IP_Channel_21= 28,
			IP_Channel_22= 29,
			IP_Channel_23= 30,
			IP_Channel_24 = 31,
			/// <summary>
			/// Numbered outputs start in the third block. OP_Channel_m sits at 12 times ((m minus
			/// 1) divided by 4, rounded down, plus 2), plus 8, plus (m minus 1) modulo 4.
			/// OP_Channel_5 gives 12 times 3 plus 8 plus 0, which is 44, and OP_Channel_56 ends the
			/// range at 191.
			/// </summary>
			OP_Channel_1 = 32 ,
			OP_Channel_2 = 33 ,
			OP_Channel_3 = 34 ,
			OP_Channel_4 = 35 ,
			IP_Channel_25= 36 ,
			IP_Channel_26= 37 ,
			IP_Channel_27= 38 ,
			IP_Channel_28= 39 ,
			IP_Channel_29= 40 ,
			IP_Channel_30= 41 ,
			IP_Channel_31= 42 ,
			IP_Channel_32= 43 ,
			OP_Channel_5 = 44 ,
			OP_Channel_6 = 45 ,
			OP_Channel_7 = 46 ,
			OP_Channel_8 = 47 ,
			IP_Channel_33= 48 ,
			IP_Channel_34= 49 ,
			IP_Channel_35= 50 ,
			IP_Channel_36= 51 ,
			IP_Channel_37= 52 ,
			IP_Channel_38= 53 ,
			IP_Channel_39= 54 ,
			IP_Channel_40= 55 ,
			OP_Channel_9 = 56 ,
			OP_Channel_10= 57 ,
			OP_Channel_11= 58 ,
			OP_Channel_12= 59 ,
			IP_Channel_41= 60 ,
			IP_Channel_42= 61 ,
			IP_Channel_43= 62 ,
			IP_Channel_44= 63 ,
			IP_Channel_45= 64 ,
			IP_Channel_46= 65 ,
			IP_Channel_47= 66 ,
			IP_Channel_48= 67 ,
			OP_Channel_13= 68 ,
			OP_Channel_14= 69 ,
			OP_Channel_15= 70 ,
			OP_Channel_16= 71 ,
			IP_Channel_49= 72 ,
			IP_Channel_50= 73 ,
			IP_Channel_51= 74 ,
			IP_Channel_52= 75 ,
			IP_Channel_53= 76 ,
			IP_Channel_54= 77 ,
			IP_Channel_55= 78 ,
			IP_Channel_56= 79 ,
			OP_Channel_17= 80 ,
			OP_Channel_18= 81 ,
			OP_Channel_19= 82 ,
			OP_Channel_20= 83 ,
			IP_Channel_57= 84 ,
			IP_Channel_58= 85 ,
			IP_Channel_59= 86 ,
			IP_Channel_60= 87 ,
			IP_Channel_61= 88 ,
			IP_Channel_62= 89 ,
			IP_Channel_63= 90 ,
			IP_Channel_64= 91 ,
			OP_Channel_21= 92 ,
			OP_Channel_22= 93 ,
			OP_Channel_23= 94 ,
			OP_Channel_24= 95 ,
			/// <summary>
			/// IP_Channel_65 opens the ninth block at 96, which is 12 times 8. Every block starts
			/// at a multiple of 12, which gives a quick check on any entry in the table.
			/// </summary>
			IP_Channel_65= 96 ,
			IP_Channel_66= 97 ,
			IP_Channel_67= 98 ,
			IP_Channel_68= 99 ,
			IP_Channel_69= 100,
			IP_Channel_70= 101,
			IP_Channel_71= 102,
			IP_Channel_72= 103,
			OP_Channel_25= 104,
			OP_Channel_26= 105,
			OP_Channel_27= 106,
			OP_Channel_28= 107,
			IP_Channel_73= 108,
			IP_Channel_74=109,
			IP_Channel_75=110,
			IP_Channel_76=111,
			IP_Channel_77=112,
			IP_Channel_78=113,
			IP_Channel_79=114,
			IP_Channel_80 = 115,
			OP_Channel_29= 116,
			OP_Channel_30= 117,
			OP_Channel_31= 118,
			OP_Channel_32= 119,
			IP_Channel_81= 120,
			IP_Channel_82= 121,
			IP_Channel_83= 122,
			IP_Channel_84= 123,
			IP_Channel_85= 124,
			IP_Channel_86= 125,
			IP_Channel_87= 126,
			IP_Channel_88= 127,
			OP_Channel_33= 128,
			OP_Channel_34= 129,
			OP_Channel_35= 130,
			OP_Channel_36= 131,
			IP_Channel_89= 132,
			IP_Channel_90= 133,
			IP_Channel_91= 134,
			IP_Channel_92= 135,
			IP_Channel_93= 136,
			IP_Channel_94=137 ,
			IP_Channel_95=138 ,
			IP_Channel_96=139 ,
			OP_Channel_37=140 ,
			OP_Channel_38=141 ,
			OP_Channel_39=142 ,
			OP_Channel_40=143 ,
			IP_Channel_97=144 ,
			IP_Channel_98=145 ,
			IP_Channel_99=146 ,
			/// <summary>
			/// From IP_Channel_100 the names widen to three digits, but the twelve-slot pattern is
			/// unchanged. With n of 100, (n minus 1) divided by 8 is 12 and the remainder is 3, so
			/// the value is 12 times 12 plus 3, which is 147.
			/// </summary>
			IP_Channel_100 = 147,
			IP_Channel_101 = 148,
			IP_Channel_102 = 149,
			IP_Channel_103 = 150,
			IP_Channel_104 = 151,
			OP_Channel_41 = 152,
			OP_Channel_42 = 153,
			OP_Channel_43 = 154,
			OP_Channel_44 = 155,
			IP_Channel_105 = 156,
			IP_Channel_106 = 157,
			IP_Channel_107 = 158,
			IP_Channel_108 = 159,
			IP_Channel_109 = 160,
			IP_Channel_110 = 161,
			IP_Channel_111 = 162,
			IP_Channel_112 = 163,
			OP_Channel_45 = 164,
			OP_Channel_46 = 165,
			OP_Channel_47 = 166,
			OP_Channel_48 = 167,
			IP_Channel_113 = 168,
			IP_Channel_114 = 169,
			IP_Channel_115 = 170,
			IP_Channel_116 = 171,
			IP_Channel_117 = 172,
			IP_Channel_118 = 173,
			IP_Channel_119 = 174,
			IP_Channel_120 = 175,
			OP_Channel_49 = 176,
			OP_Channel_50 = 177,
			OP_Channel_51 = 178,
			OP_Channel_52 = 179,
			IP_Channel_121 = 180,
			IP_Channel_122 = 181,
			IP_Channel_123 = 182,
			IP_Channel_124 = 183,
			IP_Channel_125 = 184,
			IP_Channel_126 = 185,
			IP_Channel_127 = 186,
			IP_Channel_128 = 187,
			OP_Channel_53 = 188,
			OP_Channel_54 = 189,
			OP_Channel_55 = 190,
			OP_Channel_56 = 191
        };

        /// <summary>
        /// Enums for the channel mapping settings for each of the different mode options
        /// </summary>
        public enum DspChannelMapping30 : ushort
        {
            /// <summary>
            /// Uses the same twelve-slot pattern of eight inputs then four outputs, but over only
            /// eight blocks: 96 values, 0 to 95, with inputs 1 to 64. Input positions match
            /// DspChannelMapping24, so IP_Channel_20 is again 27.
            /// </summary>
            IP_Channel_1 = 0,
            IP_Channel_2 = 1,
            IP_Channel_3 = 2,
            IP_Channel_4 = 3,
            IP_Channel_5 = 4,
            IP_Channel_6 = 5,
            IP_Channel_7 = 6,
            IP_Channel_8 = 7,
            /// <summary>
            /// No named outputs come first here: numbered outputs fill every block from the first.
            /// OP_Channel_m is 12 times ((m minus 1) divided by 4, rounded down), plus 8, plus (m
            /// minus 1) modulo 4. That puts OP_Channel_1 at 8 and OP_Channel_5 at 20.
            /// </summary>
            OP_Channel_1 = 8,
            OP_Channel_2 = 9,
            OP_Channel_3 = 10,
            OP_Channel_4 = 11,
            IP_Channel_9 = 12,
            IP_Channel_10 = 13,
            IP_Channel_11 = 14,
            IP_Channel_12 = 15,
            IP_Channel_13 = 16,
            IP_Channel_14 = 17,
            IP_Channel_15 = 18,
            IP_Channel_16 = 19,
            OP_Channel_5 = 20,
            OP_Channel_6 = 21,
            OP_Channel_7 = 22,
            OP_Channel_8 = 23,
            IP_Channel_17 = 24,
            IP_Channel_18 = 25,
            IP_Channel_19 = 26,
            IP_Channel_20 = 27,
            IP_Channel_21 = 28,
            IP_Channel_22 = 29,
            IP_Channel_23 = 30,
            IP_Channel_24 = 31,
            OP_Channel_9 = 32,
            OP_Channel_10 = 33,
            OP_Channel_11 = 34,
            OP_Channel_12 = 35,
            IP_Channel_25 = 36,
            IP_Channel_26 = 37,
            IP_Channel_27 = 38,
            IP_Channel_28 = 39,
            IP_Channel_29 = 40,
            IP_Channel_30 = 41,
            IP_Channel_31 = 42,
            IP_Channel_32 = 43,
            OP_Channel_13 = 44,
            OP_Channel_14 = 45,
            OP_Channel_15 = 46,
            OP_Channel_16 = 47,
            IP_Channel_33 = 48,
            IP_Channel_34 = 49,
            IP_Channel_35 = 50,
            IP_Channel_36 = 51,
            IP_Channel_37 = 52,
            IP_Channel_38 = 53,
            IP_Channel_39 = 54,
            IP_Channel_40 = 55,
            OP_Channel_17 = 56,
            OP_Channel_18 = 57,
            OP_Channel_19 = 58,
            OP_Channel_20 = 59,
            IP_Channel_41 = 60,
            IP_Channel_42 = 61,
            IP_Channel_43 = 62,
            IP_Channel_44 = 63,
            IP_Channel_45 = 64,
            IP_Channel_46 = 65,
            IP_Channel_47 = 66,
            IP_Channel_48 = 67,
            OP_Channel_21 = 68,
            OP_Channel_22 = 69,
            OP_Channel_23 = 70,
            OP_Channel_24 = 71,
            IP_Channel_49 = 72,
            IP_Channel_50 = 73,
            IP_Channel_51 = 74,
            IP_Channel_52 = 75,
            IP_Channel_53 = 76,
            IP_Channel_54 = 77,
            IP_Channel_55 = 78,
            IP_Channel_56 = 79,
            OP_Channel_25 = 80,
            OP_Channel_26 = 81,
            OP_Channel_27 = 82,
            OP_Channel_28 = 83,
            IP_Channel_57 = 84,
            IP_Channel_58 = 85,
            IP_Channel_59 = 86,
            IP_Channel_60 = 87,
            IP_Channel_61 = 88,
            IP_Channel_62 = 89,
            IP_Channel_63 = 90,
            IP_Channel_64 = 91,
            OP_Channel_29 = 92,
            OP_Channel_30 = 93,
            /// <summary>
            /// The last block's final two output slots, 94 and 95, go to the phones pair, so
            /// numbered outputs stop at OP_Channel_30. The same value therefore names a different
            /// output here than in DspChannelMapping24, where 8 is OP_Channel_Left.
            /// </summary>
            OP_Channel_Monitor_Phones_Left=94,
            OP_Channel_Monitor_Phones_Right = 95
        };

        /// <summary>
        /// Enums for the channel mapping settings for each of the different mode options
        /// </summary>
        public enum DspChannelMapping48 : ushort
        {
            /// <summary>
            /// Each name here has the same value as in DspChannelMapping24. Eight named outputs
            /// fill the first two blocks' output slots, inputs 1 to 128 and numbered outputs 1 to
            /// 56 follow, over 192 values from 0 to 191.
            /// </summary>
            IP_Channel_1 = 0,
            IP_Channel_2 = 1,
            IP_Channel_3 = 2,
            IP_Channel_4 = 3,
            IP_Channel_5 = 4,
            IP_Channel_6 = 5,
            IP_Channel_7 = 6,
            IP_Channel_8 = 7,
            OP_Channel_Left = 8,
            OP_Channel_Centre = 9,
            OP_Channel_Right = 10,
            OP_Channel_Monitor_Left = 11,
            IP_Channel_9 = 12,
            IP_Channel_10 = 13,
            IP_Channel_11 = 14,
            IP_Channel_12 = 15,
            IP_Channel_13 = 16,
            IP_Channel_14 = 17,
            IP_Channel_15 = 18,
            IP_Channel_16 = 19,
            OP_Channel_Monitor_Right = 20,
            OP_Channel_Monitor_Wedge = 21,
            OP_Channel_Monitor_Phones_Left = 22,                              
            OP_Channel_Monitor_Phones_Right = 23,
            IP_Channel_17 = 24,
            IP_Channel_18 = 25,
            IP_Channel_19 = 26,
            IP_Channel_20 = 27,
            IP_Channel_21 = 28,
            IP_Channel_22 = 29,
            IP_Channel_23 = 30,
            IP_Channel_24 = 31,
            /// <summary>
            /// As in DspChannelMapping24, OP_Channel_1 starts at 32, in the output slots of the
            /// third block. The two earlier blocks' output slots are taken by the named outputs.
            /// </summary>
            OP_Channel_1 = 32,
            OP_Channel_2 = 33,
            OP_Channel_3 = 34,
            OP_Channel_4 = 35,
            IP_Channel_25 = 36,
            IP_Channel_26 = 37,
            IP_Channel_27 = 38,
            IP_Channel_28 = 39,
            IP_Channel_29 = 40,
            IP_Channel_30 = 41,
            IP_Channel_31 = 42,
            IP_Channel_32 = 43,
            OP_Channel_5 = 44,
            OP_Channel_6 = 45,
            OP_Channel_7 = 46,
            OP_Channel_8 = 47,
            IP_Channel_33 = 48,
            IP_Channel_34 = 49,
            IP_Channel_35 = 50,
            IP_Channel_36 = 51,
            IP_Channel_37 = 52,
            IP_Channel_38 = 53,
            IP_Channel_39 = 54,
            IP_Channel_40 = 55,
            OP_Channel_9 = 56,
            OP_Channel_10 = 57,
            OP_Channel_11 = 58,
            OP_Channel_12 = 59,
            IP_Channel_41 = 60,
            IP_Channel_42 = 61,
            IP_Channel_43 = 62,
            IP_Channel_44 = 63,
            IP_Channel_45 = 64,
            IP_Channel_46 = 65,
            IP_Channel_47 = 66,
            IP_Channel_48 = 67,
            OP_Channel_13 = 68,
            OP_Channel_14 = 69,
            OP_Channel_15 = 70,
            OP_Channel_16 = 71,
            IP_Channel_49 = 72,
            IP_Channel_50 = 73,
            IP_Channel_51 = 74,
            IP_Channel_52 = 75,
            IP_Channel_53 = 76,
            IP_Channel_54 = 77,
            IP_Channel_55 = 78,
            IP_Channel_56 = 79,                                          
            OP_Channel_17 = 80,
            OP_Channel_18 = 81,
            OP_Channel_19 = 82,
            OP_Channel_20 = 83,
            IP_Channel_57 = 84,
            IP_Channel_58 = 85,
            IP_Channel_59 = 86,
            IP_Channel_60 = 87,
            IP_Channel_61 = 88,
            IP_Channel_62 = 89,
            IP_Channel_63 = 90,
            IP_Channel_64 = 91,
            OP_Channel_21 = 92,
            OP_Channel_22 = 93,
            OP_Channel_23 = 94,
            OP_Channel_24 = 95,
            IP_Channel_65 = 96,
            IP_Channel_66 = 97,
            IP_Channel_67 = 98,
            IP_Channel_68 = 99,
            IP_Channel_69 = 100,
            IP_Channel_70 = 101,
            IP_Channel_71 = 102,
            IP_Channel_72 = 103,
            OP_Channel_25 = 104,
            OP_Channel_26 = 105,
            OP_Channel_27 = 106,
            OP_Channel_28 = 107,
            IP_Channel_73 = 108,
            IP_Channel_74 = 109,
            IP_Channel_75 = 110,
            IP_Channel_76 = 111,
            IP_Channel_77 = 112,
            IP_Channel_78 = 113,
            IP_Channel_79 = 114,
            IP_Channel_80 = 115,
            OP_Channel_29 = 116,
            OP_Channel_30 = 117,
            OP_Channel_31 = 118,
            OP_Channel_32 = 119,
            IP_Channel_81 = 120,
            IP_Channel_82 = 121,
            IP_Channel_83 = 122,
            IP_Channel_84 = 123,
            IP_Channel_85 = 124,
            IP_Channel_86 = 125,
            IP_Channel_87 = 126,
            IP_Channel_88 = 127,
            OP_Channel_33 = 128,
            OP_Channel_34 = 129,
            OP_Channel_35 = 130,
            OP_Channel_36 = 131,
            IP_Channel_89 = 132,
            IP_Channel_90 = 133,
            IP_Channel_91 = 134,
            IP_Channel_92 = 135,
            IP_Channel_93 = 136,
            IP_Channel_94 = 137,
            IP_Channel_95 = 138,
            IP_Channel_96 = 139,
            OP_Channel_37 = 140,
            OP_Channel_38 = 141,
            OP_Channel_39 = 142,
            OP_Channel_40 = 143,
            IP_Channel_97 = 144,
            IP_Channel_98 = 145,
            IP_Channel_99 = 146,
            IP_Channel_100 = 147,
            IP_Channel_101 = 148,
            IP_Channel_102 = 149,
            IP_Channel_103 = 150,
            IP_Channel_104 = 151,
            OP_Channel_41 = 152,
            OP_Channel_42 = 153,
            OP_Channel_43 = 154,
            OP_Channel_44 = 155,
            IP_Channel_105 = 156,
            IP_Channel_106 = 157,
            IP_Channel_107 = 158,
            IP_Channel_108 = 159,
            IP_Channel_109 = 160,
            IP_Channel_110 = 161,
            IP_Channel_111 = 162,
            IP_Channel_112 = 163,
            OP_Channel_45 = 164,
            OP_Channel_46 = 165,
            OP_Channel_47 = 166,
            OP_Channel_48 = 167,
            IP_Channel_113 = 168,
            IP_Channel_114 = 169,
            IP_Channel_115 = 170,
            IP_Channel_116 = 171,
            IP_Channel_117 = 172,
            IP_Channel_118 = 173,
            IP_Channel_119 = 174,
            IP_Channel_120 = 175,
            OP_Channel_49 = 176,
            OP_Channel_50 = 177,
            OP_Channel_51 = 178,
            OP_Channel_52 = 179,
            IP_Channel_121 = 180,
            IP_Channel_122 = 181,
            IP_Channel_123 = 182,
            IP_Channel_124 = 183,
            IP_Channel_125 = 184,
            IP_Channel_126 = 185,
            IP_Channel_127 = 186,
            IP_Channel_128 = 187,
            OP_Channel_53 = 188,
            OP_Channel_54 = 189,
            OP_Channel_55 = 190,
            OP_Channel_56 = 191
        };
        #endregion // Enums and Structures for Dsp Mapping

        #region Public Structs and Enums
        
        /// <summary>
        /// Holds a mixer block and mixer number as bytes, each limited to 0 to 255, together with a
        /// base gain address and an offset. Readers get the sum of the base and the offset through
        /// GainAddress. default(FgpaGainData) leaves every field zero, so its GainAddress reads 0.
        /// </summary>
        public struct FgpaGainData
        {
            public byte m_MixerBlock;
            public byte m_MixerNumber;
            /// <summary>
            /// Having no access modifier, this field is private. Outside code reaches it only
            /// through the constructor or the GainAddress setter, and can never read the raw base,
            /// because the getter always adds the offset.
            /// </summary>
            ushort m_GainAddress;
            /// <summary>
            /// The offset is public and also exposed through UpdateAddressOffset. Both write this
            /// same field, so a change through either one shifts what GainAddress returns.
            /// </summary>
            public UInt16 m_AddressOffset;

            /// <summary>
            /// All four fields are assigned from their arguments with no checks. A base and offset
            /// whose sum exceeds 65535 are accepted here and only wrap when GainAddress is read.
            /// </summary>
            public FgpaGainData(byte MixerBlock, byte MixerNumber, UInt16 GainAddress, UInt16 AddressOffset )
            {
                this.m_MixerBlock = MixerBlock;
                this.m_MixerNumber = MixerNumber;
                this.m_GainAddress = GainAddress;
                this.m_AddressOffset = AddressOffset;
            }

            public UInt16 GainAddress
            {
                // The two UInt16 fields are added as int and narrowed back to UInt16. With base
                // 256 and offset 5 the result is 261. In the default unchecked context a sum past
                // 65535 wraps, so 65535 plus 1 reads as 0.
                get { return (UInt16)(this.m_GainAddress + this.m_AddressOffset); }

                // The setter stores only the base, so reading straight after setting does not
                // return the value just set. With offset 5, setting 300 and then reading gives
                // 305. The value read back equals the value set only while the offset is 0.
                set {this.m_GainAddress = value;}
            }

            /// <summary>
            /// Reads and writes m_AddressOffset directly, leaving the base address alone. Because
            /// the struct is a value type, setting this on a copy leaves the original's GainAddress
            /// unchanged.
            /// </summary>
            public UInt16 UpdateAddressOffset
            {
                get { return this.m_AddressOffset; }
                set { this.m_AddressOffset = value; }
            }
        }

        #endregion

    }
}
