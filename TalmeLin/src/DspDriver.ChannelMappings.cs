/*
 * Defines, as enums nested in the partial DspDriver class, the ushort value that each named input,
 * output or bus channel has in several system layouts. Three mappings interleave inputs and
 * outputs in repeating blocks of eight inputs followed by up to four outputs, so a channel's value
 * is its position in that interleaved sequence. Six output-only mappings number only the outputs:
 * three put eight named outputs first and buses after, and three put buses first and the two
 * phones outputs last. Apart from the few explicit initializers, every value comes from C#'s
 * implicit numbering, so member order is the data: inserting, removing or reordering a member
 * shifts every later value.
 */
namespace TalmeLin
{
    public partial class DspDriver
    {
        /// <summary>
        /// Interleaved layout of 112 inputs, 54 numbered outputs and two phones outputs: 168
        /// members, values 0 to 167. Values run in 12-value blocks. Block k holds inputs 8k+1 to
        /// 8k+8 at 12k to 12k+7, then outputs 4k+1 to 4k+4 at 12k+8 to 12k+11. So IP_Channel_n =
        /// 12*((n-1)/8) + (n-1)%8 with integer division; for n = 20, 19/8 = 2 and 19%8 = 3 give 24
        /// + 3 = 27.
        /// </summary>
        public enum DspChannelMapping54 : ushort
        {
            //Input Channels
            IP_Channel_1 = 0,
            IP_Channel_2,
            IP_Channel_3,
            IP_Channel_4,
            IP_Channel_5,
            IP_Channel_6,
            IP_Channel_7,
            IP_Channel_8,

            /// <summary>
            /// The first output block starts at 8, right after eight inputs. OP_Channel_m =
            /// 12*((m-1)/4) + 8 + (m-1)%4, so OP_Channel_10 gives 12*2 + 8 + 1 = 33.
            /// </summary>
            OP_Channel_1,
            OP_Channel_2,
            OP_Channel_3,
            OP_Channel_4,

            /// <summary>
            /// The second input block starts at 12, so from here on an input's value no longer
            /// equals its number minus one.
            /// </summary>
            IP_Channel_9,
            IP_Channel_10,
            IP_Channel_11,
            IP_Channel_12,
            IP_Channel_13,
            IP_Channel_14,
            IP_Channel_15,
            IP_Channel_16,

            OP_Channel_5,
            OP_Channel_6,
            OP_Channel_7,
            OP_Channel_8,

            IP_Channel_17,
            IP_Channel_18,
            IP_Channel_19,
            IP_Channel_20,
            IP_Channel_21,
            IP_Channel_22,
            IP_Channel_23,
            IP_Channel_24,

            OP_Channel_9,
            OP_Channel_10,
            OP_Channel_11,
            OP_Channel_12,

            IP_Channel_25,
            IP_Channel_26,
            IP_Channel_27,
            IP_Channel_28,
            IP_Channel_29,
            IP_Channel_30,
            IP_Channel_31,
            IP_Channel_32,

            OP_Channel_13,
            OP_Channel_14,
            OP_Channel_15,
            OP_Channel_16,

            IP_Channel_33,
            IP_Channel_34,
            IP_Channel_35,
            IP_Channel_36,
            IP_Channel_37,
            IP_Channel_38,
            IP_Channel_39,
            IP_Channel_40,

            OP_Channel_17,
            OP_Channel_18,
            OP_Channel_19,
            OP_Channel_20,

            IP_Channel_41,
            IP_Channel_42,
            IP_Channel_43,
            IP_Channel_44,
            IP_Channel_45,
            IP_Channel_46,
            IP_Channel_47,
            IP_Channel_48,

            OP_Channel_21,
            OP_Channel_22,
            OP_Channel_23,
            OP_Channel_24,

            /// <summary>
            /// Block 6 starts at 12*6 = 72, which is what the input formula gives for n = 49.
            /// </summary>
            IP_Channel_49,
            IP_Channel_50,
            IP_Channel_51,
            IP_Channel_52,
            IP_Channel_53,
            IP_Channel_54,
            IP_Channel_55,
            IP_Channel_56,

            OP_Channel_25,
            OP_Channel_26,
            OP_Channel_27,
            OP_Channel_28,

            IP_Channel_57,
            IP_Channel_58,
            IP_Channel_59,
            IP_Channel_60,
            IP_Channel_61,
            IP_Channel_62,
            IP_Channel_63,
            IP_Channel_64,

            OP_Channel_29,
            OP_Channel_30,
            OP_Channel_31,
            OP_Channel_32,

            IP_Channel_65,
            IP_Channel_66,
            IP_Channel_67,
            IP_Channel_68,
            IP_Channel_69,
            IP_Channel_70,
            IP_Channel_71,
            IP_Channel_72,

            OP_Channel_33,
            OP_Channel_34,
            OP_Channel_35,
            OP_Channel_36,

            IP_Channel_73,
            IP_Channel_74,
            IP_Channel_75,
            IP_Channel_76,
            IP_Channel_77,
            IP_Channel_78,
            IP_Channel_79,
            IP_Channel_80,

            OP_Channel_37,
            OP_Channel_38,
            OP_Channel_39,
            OP_Channel_40,

            IP_Channel_81,
            IP_Channel_82,
            IP_Channel_83,
            IP_Channel_84,
            IP_Channel_85,
            IP_Channel_86,
            IP_Channel_87,
            IP_Channel_88,

            OP_Channel_41,
            OP_Channel_42,
            OP_Channel_43,
            OP_Channel_44,

            IP_Channel_89,
            IP_Channel_90,
            IP_Channel_91,
            IP_Channel_92,
            IP_Channel_93,
            IP_Channel_94,
            IP_Channel_95,
            IP_Channel_96,

            OP_Channel_45,
            OP_Channel_46,
            OP_Channel_47,
            OP_Channel_48,

            IP_Channel_97,
            IP_Channel_98,
            IP_Channel_99,
            IP_Channel_100,
            IP_Channel_101,
            IP_Channel_102,
            IP_Channel_103,
            IP_Channel_104,

            OP_Channel_49,
            OP_Channel_50,
            OP_Channel_51,
            OP_Channel_52,

            IP_Channel_105,
            IP_Channel_106,
            IP_Channel_107,
            IP_Channel_108,
            IP_Channel_109,
            IP_Channel_110,
            IP_Channel_111,
            IP_Channel_112,

            /// <summary>
            /// The last output block, block 13, holds only two numbered outputs, at 164 and 165,
            /// instead of four.
            /// </summary>
            OP_Channel_53,
            OP_Channel_54,

            /// <summary>
            /// The phones outputs take the block's two remaining slots, 166 and 167. Read as
            /// outputs only, this enum lists OP_Channel_1 to OP_Channel_54 and then left and right
            /// phones, the same order as DspOpChannelMapping54, where OP_Bus_m is m-1 and the
            /// phones are 54 and 55.
            /// </summary>
            OP_Channel_Monitor_Phones_Left,
            OP_Channel_Monitor_Phones_Right
        }

        /// <summary>
        /// Mapping for 56 input cards 8 output card system
        /// </summary>
        public enum DspChannelMapping56 : ushort
        {
            //Input Channels
            IP_Channel_1 = 0,
            /// <summary>
            /// Same 12-value block scheme and input formula as DspChannelMapping54, but with
            /// sixteen input blocks running to IP_Channel_128, and 192 members with values 0 to
            /// 191.
            /// </summary>
            IP_Channel_2,
            IP_Channel_3,
            IP_Channel_4,
            IP_Channel_5,
            IP_Channel_6,
            IP_Channel_7,
            IP_Channel_8,

            /// <summary>
            /// The first two output blocks hold eight named outputs instead of numbered ones, here
            /// at 8 to 11. The order is left, centre, right. The output-only enums with named
            /// outputs put right at 1 and centre at 2, so match outputs between them by name rather
            /// than by position.
            /// </summary>
            OP_Channel_Left,
            OP_Channel_Centre,
            OP_Channel_Right,
            OP_Channel_Monitor_Left,

            IP_Channel_9,
            IP_Channel_10,
            IP_Channel_11,
            IP_Channel_12,
            IP_Channel_13,
            IP_Channel_14,
            IP_Channel_15,
            IP_Channel_16,

            /// <summary>
            /// The second named block, 20 to 23, holds the remaining monitor, wedge and both phones
            /// outputs. Phones therefore sit at 22 and 23 here rather than at the end of the enum.
            /// </summary>
            OP_Channel_Monitor_Right,
            OP_Channel_Monitor_Wedge,
            OP_Channel_Monitor_Phones_Left,
            OP_Channel_Monitor_Phones_Right,

            IP_Channel_17,
            IP_Channel_18,
            IP_Channel_19,
            IP_Channel_20,
            IP_Channel_21,
            IP_Channel_22,
            IP_Channel_23,
            IP_Channel_24,

            /// <summary>
            /// Numbered outputs start only in the third block, at 32, so OP_Channel_m = 12*((m-1)/4
            /// + 2) + 8 + (m-1)%4. For m = 5, 4/4 + 2 = 3 and 4%4 = 0 give 36 + 8 = 44. The same
            /// name has the value 8 in DspChannelMapping54 and DspChannelMapping62.
            /// </summary>
            OP_Channel_1,
            OP_Channel_2,
            OP_Channel_3,
            OP_Channel_4,

            IP_Channel_25,
            IP_Channel_26,
            IP_Channel_27,
            IP_Channel_28,
            IP_Channel_29,
            IP_Channel_30,
            IP_Channel_31,
            IP_Channel_32,

            OP_Channel_5,
            OP_Channel_6,
            OP_Channel_7,
            OP_Channel_8,

            IP_Channel_33,
            IP_Channel_34,
            IP_Channel_35,
            IP_Channel_36,
            IP_Channel_37,
            IP_Channel_38,
            IP_Channel_39,
            IP_Channel_40,

            OP_Channel_9,
            OP_Channel_10,
            OP_Channel_11,
            OP_Channel_12,

            IP_Channel_41,
            IP_Channel_42,
            IP_Channel_43,
            IP_Channel_44,
            IP_Channel_45,
            IP_Channel_46,
            IP_Channel_47,
            IP_Channel_48,

            OP_Channel_13,
            OP_Channel_14,
            OP_Channel_15,
            OP_Channel_16,

            IP_Channel_49,
            IP_Channel_50,
            IP_Channel_51,
            IP_Channel_52,
            IP_Channel_53,
            IP_Channel_54,
            IP_Channel_55,
            IP_Channel_56,

            OP_Channel_17,
            OP_Channel_18,
            OP_Channel_19,
            OP_Channel_20,

            IP_Channel_57,
            IP_Channel_58,
            IP_Channel_59,
            IP_Channel_60,
            IP_Channel_61,
            IP_Channel_62,
            IP_Channel_63,
            IP_Channel_64,

            OP_Channel_21,
            OP_Channel_22,
            OP_Channel_23,
            OP_Channel_24,

            IP_Channel_65,
            IP_Channel_66,
            IP_Channel_67,
            IP_Channel_68,
            IP_Channel_69,
            IP_Channel_70,
            IP_Channel_71,
            IP_Channel_72,

            OP_Channel_25,
            OP_Channel_26,
            OP_Channel_27,
            OP_Channel_28,

            IP_Channel_73,
            IP_Channel_74,
            IP_Channel_75,
            IP_Channel_76,
            IP_Channel_77,
            IP_Channel_78,
            IP_Channel_79,
            IP_Channel_80,

            OP_Channel_29,
            OP_Channel_30,
            OP_Channel_31,
            OP_Channel_32,

            IP_Channel_81,
            IP_Channel_82,
            IP_Channel_83,
            IP_Channel_84,
            IP_Channel_85,
            IP_Channel_86,
            IP_Channel_87,
            IP_Channel_88,

            OP_Channel_33,
            OP_Channel_34,
            OP_Channel_35,
            OP_Channel_36,

            IP_Channel_89,
            IP_Channel_90,
            IP_Channel_91,
            IP_Channel_92,
            IP_Channel_93,
            IP_Channel_94,
            IP_Channel_95,
            IP_Channel_96,

            OP_Channel_37,
            OP_Channel_38,
            OP_Channel_39,
            OP_Channel_40,

            IP_Channel_97,
            IP_Channel_98,
            IP_Channel_99,
            IP_Channel_100,
            IP_Channel_101,
            IP_Channel_102,
            IP_Channel_103,
            IP_Channel_104,

            OP_Channel_41,
            OP_Channel_42,
            OP_Channel_43,
            OP_Channel_44,

            IP_Channel_105,
            IP_Channel_106,
            IP_Channel_107,
            IP_Channel_108,
            IP_Channel_109,
            IP_Channel_110,
            IP_Channel_111,
            IP_Channel_112,

            OP_Channel_45,
            OP_Channel_46,
            OP_Channel_47,
            OP_Channel_48,

            IP_Channel_113,
            IP_Channel_114,
            IP_Channel_115,
            IP_Channel_116,
            IP_Channel_117,
            IP_Channel_118,
            IP_Channel_119,
            IP_Channel_120,

            OP_Channel_49,
            OP_Channel_50,
            OP_Channel_51,
            OP_Channel_52,

            /// <summary>
            /// The last input block, block 15, starts at 12*15 = 180.
            /// </summary>
            IP_Channel_121,
            IP_Channel_122,
            IP_Channel_123,
            IP_Channel_124,
            IP_Channel_125,
            IP_Channel_126,
            IP_Channel_127,
            IP_Channel_128,

            /// <summary>
            /// OP_Channel_53 to OP_Channel_56 fill 188 to 191. Unlike the other two interleaved
            /// enums, every output block here holds four outputs and no phones member closes the
            /// enum.
            /// </summary>
            OP_Channel_53,
            OP_Channel_54,
            OP_Channel_55,
            OP_Channel_56
        }

        /// <summary>
        /// Mapping for 64 input cards 8 output card system
        /// </summary>
        public enum DspChannelMapping62 : ushort
        {
            //Input Channels
            IP_Channel_1 = 0,
            /// <summary>
            /// Uses the same block scheme as DspChannelMapping54. IP_Channel_1 to 112 and
            /// OP_Channel_1 to 54 have the same values in both enums. From 166 on they differ: 166
            /// is OP_Channel_55 here and OP_Channel_Monitor_Phones_Left there.
            /// </summary>
            IP_Channel_2,
            IP_Channel_3,
            IP_Channel_4,
            IP_Channel_5,
            IP_Channel_6,
            IP_Channel_7,
            IP_Channel_8,

            OP_Channel_1,
            OP_Channel_2,
            OP_Channel_3,
            OP_Channel_4,

            IP_Channel_9,
            IP_Channel_10,
            IP_Channel_11,
            IP_Channel_12,
            IP_Channel_13,
            IP_Channel_14,
            IP_Channel_15,
            IP_Channel_16,

            OP_Channel_5,
            OP_Channel_6,
            OP_Channel_7,
            OP_Channel_8,

            IP_Channel_17,
            IP_Channel_18,
            IP_Channel_19,
            IP_Channel_20,
            IP_Channel_21,
            IP_Channel_22,
            IP_Channel_23,
            IP_Channel_24,

            OP_Channel_9,
            OP_Channel_10,
            OP_Channel_11,
            OP_Channel_12,

            IP_Channel_25,
            IP_Channel_26,
            IP_Channel_27,
            IP_Channel_28,
            IP_Channel_29,
            IP_Channel_30,
            IP_Channel_31,
            IP_Channel_32,

            OP_Channel_13,
            OP_Channel_14,
            OP_Channel_15,
            OP_Channel_16,

            IP_Channel_33,
            IP_Channel_34,
            IP_Channel_35,
            IP_Channel_36,
            IP_Channel_37,
            IP_Channel_38,
            IP_Channel_39,
            IP_Channel_40,

            OP_Channel_17,
            OP_Channel_18,
            OP_Channel_19,
            OP_Channel_20,

            IP_Channel_41,
            IP_Channel_42,
            IP_Channel_43,
            IP_Channel_44,
            IP_Channel_45,
            IP_Channel_46,
            IP_Channel_47,
            IP_Channel_48,

            OP_Channel_21,
            OP_Channel_22,
            OP_Channel_23,
            OP_Channel_24,

            IP_Channel_49,
            IP_Channel_50,
            IP_Channel_51,
            IP_Channel_52,
            IP_Channel_53,
            IP_Channel_54,
            IP_Channel_55,
            IP_Channel_56,

            OP_Channel_25,
            OP_Channel_26,
            OP_Channel_27,
            OP_Channel_28,

            IP_Channel_57,
            IP_Channel_58,
            IP_Channel_59,
            IP_Channel_60,
            IP_Channel_61,
            IP_Channel_62,
            IP_Channel_63,
            IP_Channel_64,

            OP_Channel_29,
            OP_Channel_30,
            OP_Channel_31,
            OP_Channel_32,

            IP_Channel_65,
            IP_Channel_66,
            IP_Channel_67,
            IP_Channel_68,
            IP_Channel_69,
            IP_Channel_70,
            IP_Channel_71,
            IP_Channel_72,

            OP_Channel_33,
            OP_Channel_34,
            OP_Channel_35,
            OP_Channel_36,

            IP_Channel_73,
            IP_Channel_74,
            IP_Channel_75,
            IP_Channel_76,
            IP_Channel_77,
            IP_Channel_78,
            IP_Channel_79,
            IP_Channel_80,

            OP_Channel_37,
            OP_Channel_38,
            OP_Channel_39,
            OP_Channel_40,

            IP_Channel_81,
            IP_Channel_82,
            IP_Channel_83,
            IP_Channel_84,
            IP_Channel_85,
            IP_Channel_86,
            IP_Channel_87,
            IP_Channel_88,

            OP_Channel_41,
            OP_Channel_42,
            OP_Channel_43,
            OP_Channel_44,

            IP_Channel_89,
            IP_Channel_90,
            IP_Channel_91,
            IP_Channel_92,
            IP_Channel_93,
            IP_Channel_94,
            IP_Channel_95,
            IP_Channel_96,

            OP_Channel_45,
            OP_Channel_46,
            OP_Channel_47,
            OP_Channel_48,

            IP_Channel_97,
            IP_Channel_98,
            IP_Channel_99,
            IP_Channel_100,
            IP_Channel_101,
            IP_Channel_102,
            IP_Channel_103,
            IP_Channel_104,

            OP_Channel_49,
            OP_Channel_50,
            OP_Channel_51,
            OP_Channel_52,

            IP_Channel_105,
            IP_Channel_106,
            IP_Channel_107,
            IP_Channel_108,
            IP_Channel_109,
            IP_Channel_110,
            IP_Channel_111,
            IP_Channel_112,

            OP_Channel_53,
            OP_Channel_54,
            OP_Channel_55,
            OP_Channel_56,

            //Input Channels
            IP_Channel_113,
            IP_Channel_114,
            IP_Channel_115,
            IP_Channel_116,
            IP_Channel_117,
            IP_Channel_118,
            IP_Channel_119,
            IP_Channel_120,

            /// <summary>
            /// IP_Channel_113 opens block 14 at 168, so these four outputs take 176 to 179.
            /// </summary>
            OP_Channel_57,
            OP_Channel_58,
            OP_Channel_59,
            OP_Channel_60,

            IP_Channel_121,
            IP_Channel_122,
            IP_Channel_123,
            IP_Channel_124,
            IP_Channel_125,
            IP_Channel_126,
            IP_Channel_127,
            IP_Channel_128,

            /// <summary>
            /// Block 15 starts at 180 with IP_Channel_121. Its output part holds only OP_Channel_61
            /// and OP_Channel_62, at 188 and 189.
            /// </summary>
            OP_Channel_61,
            OP_Channel_62,

            /// <summary>
            /// The phones outputs take 190 and 191, giving 192 members, like DspChannelMapping56.
            /// The outputs in order, 1 to 62 and then the two phones, match DspOpChannelMapping62,
            /// where OP_Bus_m is m-1 and the phones are 62 and 63.
            /// </summary>
            OP_Channel_Monitor_Phones_Left,
            OP_Channel_Monitor_Phones_Right
        }


        /// <summary>
        /// Mapping for 24 or 32 input cards 4 output card system
        /// </summary>
        public enum DspOpChannelMapping24 : ushort
        {
            /// <summary>
            /// Only the first eight members are given values. Each bus then follows implicitly, so
            /// OP_Bus_n = n + 7, from OP_Bus_1 = 8 to OP_Bus_24 = 31, 32 members in all. Inserting
            /// a member after OP_Right_Phones would move every bus value.
            /// </summary>
            OP_Left = 0,
            OP_Right = 1,
            OP_Centre = 2,
            OP_Left_Monitor = 3,
            OP_Right_Monitor = 4,
            OP_Wedge_Monitor = 5,
            OP_Left_Phones = 6,
            OP_Right_Phones = 7,
            OP_Bus_1,
            OP_Bus_2,
            OP_Bus_3,
            OP_Bus_4,
            OP_Bus_5,
            OP_Bus_6,
            OP_Bus_7,
            OP_Bus_8,
            /// <summary>
            /// The space before the comma has no effect; OP_Bus_9 is 16.
            /// </summary>
            OP_Bus_9 ,
            OP_Bus_10,
            OP_Bus_11,
            OP_Bus_12,
            OP_Bus_13,
            OP_Bus_14,
            OP_Bus_15,
            OP_Bus_16,
            OP_Bus_17 ,
            OP_Bus_18,
            OP_Bus_19,
            OP_Bus_20,
            OP_Bus_21,
            OP_Bus_22,
            OP_Bus_23,
            OP_Bus_24,
        }

        /// <summary>
        /// Mapping for 30 Bus
        /// </summary>
        public enum DspOpChannelMapping30 : ushort
        {
            /// <summary>
            /// With no initializer, numbering starts at 0, so OP_Bus_n = n - 1 and OP_Bus_30 = 29.
            /// This is the reverse of DspOpChannelMapping24's arrangement: buses first, phones
            /// last.
            /// </summary>
            OP_Bus_1,
            OP_Bus_2,
            OP_Bus_3,
            OP_Bus_4,
            OP_Bus_5,
            OP_Bus_6,
            OP_Bus_7,
            OP_Bus_8,
            OP_Bus_9 ,
            OP_Bus_10,
            OP_Bus_11,
            OP_Bus_12,
            OP_Bus_13,
            OP_Bus_14,
            OP_Bus_15,
            OP_Bus_16,
            OP_Bus_17 ,
            OP_Bus_18,
            OP_Bus_19,
            OP_Bus_20,
            OP_Bus_21,
            OP_Bus_22,
            OP_Bus_23,
            OP_Bus_24,
            OP_Bus_25 ,
            OP_Bus_26,
            OP_Bus_27,
            OP_Bus_28,
            OP_Bus_29,
            OP_Bus_30,

            /// <summary>
            /// The phones outputs follow the buses at 30 and 31, so this enum also has 32 members.
            /// The same phones names hold 6 and 7 in DspOpChannelMapping24.
            /// </summary>
            OP_Left_Phones,
            OP_Right_Phones,
        }

        public enum DspOpChannelMapping48 : ushort
        {
            /// <summary>
            /// This enum has the same names and values, member for member, as
            /// DspOpChannelMapping56. Its first 32 members also match DspOpChannelMapping24, with
            /// OP_Bus_n = n + 7.
            /// </summary>
            OP_Left = 0,
            OP_Right = 1,
            OP_Centre = 2,
            OP_Left_Monitor = 3,
            OP_Right_Monitor = 4,
            OP_Wedge_Monitor = 5,
            OP_Left_Phones = 6,
            OP_Right_Phones = 7,
            OP_Bus_1,
            OP_Bus_2,
            OP_Bus_3,
            OP_Bus_4,
            OP_Bus_5,
            OP_Bus_6,
            OP_Bus_7,
            OP_Bus_8,
            OP_Bus_9 ,
            OP_Bus_10,
            OP_Bus_11,
            OP_Bus_12,
            OP_Bus_13,
            OP_Bus_14,
            OP_Bus_15,
            OP_Bus_16,
            OP_Bus_17 ,
            OP_Bus_18,
            OP_Bus_19,
            OP_Bus_20,
            OP_Bus_21,
            OP_Bus_22,
            OP_Bus_23,
            OP_Bus_24,
            OP_Bus_25 ,
            OP_Bus_26,
            OP_Bus_27,
            OP_Bus_28,
            OP_Bus_29,
            OP_Bus_30,
            OP_Bus_31,
            OP_Bus_32,
            OP_Bus_33 ,
            OP_Bus_34,
            OP_Bus_35,
            OP_Bus_36,
            OP_Bus_37,
            OP_Bus_38,
            OP_Bus_39,
            OP_Bus_40,
            OP_Bus_41 ,
            OP_Bus_42,
            OP_Bus_43,
            OP_Bus_44,
            OP_Bus_45,
            OP_Bus_46,
            OP_Bus_47,
            OP_Bus_48,
            OP_Bus_49  ,
            OP_Bus_50,
            OP_Bus_51,
            OP_Bus_52,
            OP_Bus_53,
            OP_Bus_54,
            OP_Bus_55,
            /// <summary>
            /// OP_Bus_56 is the last member, at 63. Casting 64 or more to this type gives an
            /// unnamed value rather than an error, because a C# enum holds any value of its
            /// underlying ushort; Enum.IsDefined tells the cases apart.
            /// </summary>
            OP_Bus_56,
        }

        /// <summary>
        /// Mapping for 54 output card system
        /// </summary>
        public enum DspOpChannelMapping54 : ushort
        {
            /// <summary>
            /// Buses start at 0 with no initializer, so OP_Bus_n = n - 1, up to OP_Bus_54 = 53.
            /// </summary>
            OP_Bus_1,
            OP_Bus_2,
            OP_Bus_3,
            OP_Bus_4,
            OP_Bus_5,
            OP_Bus_6,
            OP_Bus_7,
            OP_Bus_8,
            OP_Bus_9,
            OP_Bus_10,
            OP_Bus_11,
            OP_Bus_12,
            OP_Bus_13,
            OP_Bus_14,
            OP_Bus_15,
            OP_Bus_16,
            OP_Bus_17,
            OP_Bus_18,
            OP_Bus_19,
            OP_Bus_20,
            OP_Bus_21,
            OP_Bus_22,
            OP_Bus_23,
            OP_Bus_24,
            OP_Bus_25,
            OP_Bus_26,
            OP_Bus_27,
            OP_Bus_28,
            OP_Bus_29,
            OP_Bus_30,
            OP_Bus_31,
            OP_Bus_32,
            OP_Bus_33,
            OP_Bus_34,
            OP_Bus_35,
            OP_Bus_36,
            OP_Bus_37,
            OP_Bus_38,
            OP_Bus_39,
            OP_Bus_40,
            OP_Bus_41,
            OP_Bus_42,
            OP_Bus_43,
            OP_Bus_44,
            OP_Bus_45,
            OP_Bus_46,
            OP_Bus_47,
            OP_Bus_48,
            OP_Bus_49,
            OP_Bus_50,
            OP_Bus_51,
            OP_Bus_52,
            OP_Bus_53,
            OP_Bus_54,
            /// <summary>
            /// The phones outputs follow at 54 and 55, for 56 members. The order matches the
            /// outputs of DspChannelMapping54: OP_Channel_10, value 33 there, has the same position
            /// in the output order as OP_Bus_10, value 9 here.
            /// </summary>
            OP_Left_Phones,
            OP_Right_Phones,
        }

        /// <summary>
        /// Mapping for 56 output card system
        /// </summary>
        public enum DspOpChannelMapping56 : ushort
        {
            /// <summary>
            /// Identical in names and values to DspOpChannelMapping48: eight named outputs given
            /// the values 0 to 7, then OP_Bus_n = n + 7.
            /// </summary>
            OP_Left = 0,
            OP_Right = 1,
            OP_Centre = 2,
            OP_Left_Monitor = 3,
            OP_Right_Monitor = 4,
            OP_Wedge_Monitor = 5,
            OP_Left_Phones = 6,
            OP_Right_Phones = 7,
            OP_Bus_1,
            OP_Bus_2,
            OP_Bus_3,
            OP_Bus_4,
            OP_Bus_5,
            OP_Bus_6,
            OP_Bus_7,
            OP_Bus_8,
            OP_Bus_9,
            OP_Bus_10,
            OP_Bus_11,
            OP_Bus_12,
            OP_Bus_13,
            OP_Bus_14,
            OP_Bus_15,
            OP_Bus_16,
            OP_Bus_17,
            OP_Bus_18,
            OP_Bus_19,
            OP_Bus_20,
            OP_Bus_21,
            OP_Bus_22,
            OP_Bus_23,
            OP_Bus_24,
            OP_Bus_25,
            OP_Bus_26,
            OP_Bus_27,
            OP_Bus_28,
            OP_Bus_29,
            OP_Bus_30,
            OP_Bus_31,
            OP_Bus_32,
            OP_Bus_33,
            OP_Bus_34,
            OP_Bus_35,
            OP_Bus_36,
            OP_Bus_37,
            OP_Bus_38,
            OP_Bus_39,
            OP_Bus_40,
            OP_Bus_41,
            OP_Bus_42,
            OP_Bus_43,
            OP_Bus_44,
            OP_Bus_45,
            OP_Bus_46,
            OP_Bus_47,
            OP_Bus_48,
            OP_Bus_49,
            OP_Bus_50,
            OP_Bus_51,
            OP_Bus_52,
            OP_Bus_53,
            OP_Bus_54,
            OP_Bus_55,
            /// <summary>
            /// The last member, OP_Bus_56, is 63, giving 64 members.
            /// </summary>
            OP_Bus_56,
        }

        /// <summary>
        /// Mapping for 64 output card system
        /// </summary>
        public enum DspOpChannelMapping62 : ushort
        {
            /// <summary>
            /// Same bus-first scheme as DspOpChannelMapping30 and DspOpChannelMapping54, with
            /// OP_Bus_n = n - 1, here up to OP_Bus_62 = 61.
            /// </summary>
            OP_Bus_1,
            OP_Bus_2,
            OP_Bus_3,
            OP_Bus_4,
            OP_Bus_5,
            OP_Bus_6,
            OP_Bus_7,
            OP_Bus_8,
            OP_Bus_9,
            OP_Bus_10,
            OP_Bus_11,
            OP_Bus_12,
            OP_Bus_13,
            OP_Bus_14,
            OP_Bus_15,
            OP_Bus_16,
            OP_Bus_17,
            OP_Bus_18,
            OP_Bus_19,
            OP_Bus_20,
            OP_Bus_21,
            OP_Bus_22,
            OP_Bus_23,
            OP_Bus_24,
            OP_Bus_25,
            OP_Bus_26,
            OP_Bus_27,
            OP_Bus_28,
            OP_Bus_29,
            OP_Bus_30,
            OP_Bus_31,
            OP_Bus_32,
            OP_Bus_33,
            OP_Bus_34,
            OP_Bus_35,
            OP_Bus_36,
            OP_Bus_37,
            OP_Bus_38,
            OP_Bus_39,
            OP_Bus_40,
            OP_Bus_41,
            OP_Bus_42,
            OP_Bus_43,
            OP_Bus_44,
            OP_Bus_45,
            OP_Bus_46,
            OP_Bus_47,
            OP_Bus_48,
            OP_Bus_49,
            OP_Bus_50,
            OP_Bus_51,
            OP_Bus_52,
            OP_Bus_53,
            OP_Bus_54,
            OP_Bus_55,
            OP_Bus_56,
            OP_Bus_57,
            OP_Bus_58,
            OP_Bus_59,
            OP_Bus_60,
            OP_Bus_61,
            OP_Bus_62,

            /// <summary>
            /// The phones outputs at 62 and 63 bring the count to 64 members, in the same output
            /// order as DspChannelMapping62.
            /// </summary>
            OP_Left_Phones,
            OP_Right_Phones,
        }
    }
}
