namespace TalmeLin
{
    /// <summary>
    /// Class holding the <see cref="TA_Sport_Mapping_lookup56"/> and <see cref="TA_Sport_Mapping_lookup62"/> enums
    /// </summary>
    public partial class DspDriver
    {
        /// <summary>
        /// lookup56 enum
        /// </summary>
        public enum TA_Sport_Mapping_lookup56 : ushort
        {
            /// <summary>
            /// dsp input channel:1
            /// </summary>
            CH001 = 0,

            /// <summary>
            /// dsp input channel:2
            /// </summary>
            CH002,

            /// <summary>
            /// dsp input channel:3
            /// </summary>
            CH003,

            /// <summary>
            /// dsp input channel:4
            /// </summary>
            CH004,

            /// <summary>
            /// dsp input channel:5
            /// </summary>
            CH005,

            /// <summary>
            /// dsp input channel:6
            /// </summary>
            CH006,

            /// <summary>
            /// dsp input channel:7
            /// </summary>
            CH007,

            /// <summary>
            /// dsp input channel:8
            /// </summary>
            CH008,

            /// <summary>
            /// dsp input channel:9
            /// </summary>
            CH009,

            /// <summary>
            /// dsp input channel:10
            /// </summary>
            CH010,

            /// <summary>
            /// dsp input channel:11
            /// </summary>
            CH011,

            /// <summary>
            /// dsp input channel:12
            /// </summary>
            CH012,

            /// <summary>
            /// dsp input channel:13
            /// </summary>
            CH013,

            /// <summary>
            /// dsp input channel:14
            /// </summary>
            CH014,

            /// <summary>
            /// dsp input channel:15
            /// </summary>
            CH015,

            /// <summary>
            /// dsp input channel:16
            /// </summary>
            CH016,

            /// <summary>
            /// dsp input channel:17
            /// </summary>
            CH017,

            /// <summary>
            /// dsp input channel:18
            /// </summary>
            CH018,

            /// <summary>
            /// dsp input channel:19
            /// </summary>
            CH019,

            /// <summary>
            /// dsp input channel:20
            /// </summary>
            CH020,

            /// <summary>
            /// dsp input channel:21
            /// </summary>
            CH021,

            /// <summary>
            /// dsp input channel:22
            /// </summary>
            CH022,

            /// <summary>
            /// dsp input channel:23
            /// </summary>
            CH023,

            /// <summary>
            /// dsp input channel:24
            /// </summary>
            CH024,

            /// <summary>
            /// dsp input channel:25
            /// </summary>
            CH025,

            /// <summary>
            /// dsp input channel:26
            /// </summary>
            CH026,

            /// <summary>
            /// dsp input channel:27
            /// </summary>
            CH027,

            /// <summary>
            /// dsp input channel:28
            /// </summary>
            CH028,

            /// <summary>
            /// dsp input channel:29
            /// </summary>
            CH029,

            /// <summary>
            /// dsp input channel:30
            /// </summary>
            CH030,

            /// <summary>
            /// dsp input channel:31
            /// </summary>
            CH031,

            /// <summary>
            /// dsp input channel:32
            /// </summary>
            CH032,

            /// <summary>
            /// dsp input channel:33
            /// </summary>
            CH033,

            /// <summary>
            /// dsp input channel:34
            /// </summary>
            CH034,

            /// <summary>
            /// dsp input channel:35
            /// </summary>
            CH035,

            /// <summary>
            /// dsp input channel:36
            /// </summary>
            CH036,

            /// <summary>
            /// dsp input channel:37
            /// </summary>
            CH037,

            /// <summary>
            /// dsp input channel:38
            /// </summary>
            CH038,

            /// <summary>
            /// dsp input channel:39
            /// </summary>
            CH039,

            /// <summary>
            /// dsp input channel:40
            /// </summary>
            CH040,

            /// <summary>
            /// dsp input channel:41
            /// </summary>
            CH041,

            /// <summary>
            /// dsp input channel:42
            /// </summary>
            CH042,

            /// <summary>
            /// dsp input channel:43
            /// </summary>
            CH043,

            /// <summary>
            /// dsp input channel:44
            /// </summary>
            CH044,

            /// <summary>
            /// dsp input channel:45
            /// </summary>
            CH045,

            /// <summary>
            /// dsp input channel:46
            /// </summary>
            CH046,

            /// <summary>
            /// dsp input channel:47
            /// </summary>
            CH047,

            /// <summary>
            /// dsp input channel:48
            /// </summary>
            CH048,

            /// <summary>
            /// dsp input channel:49
            /// </summary>
            CH049,

            /// <summary>
            /// dsp input channel:50
            /// </summary>
            CH050,

            /// <summary>
            /// dsp input channel:51
            /// </summary>
            CH051,

            /// <summary>
            /// dsp input channel:52
            /// </summary>
            CH052,

            /// <summary>
            /// dsp input channel:53
            /// </summary>
            CH053,

            /// <summary>
            /// dsp input channel:54
            /// </summary>
            CH054,

            /// <summary>
            /// dsp input channel:55
            /// </summary>
            CH055,

            /// <summary>
            /// dsp input channel:56
            /// </summary>
            CH056,

            /// <summary>
            /// dsp input channel:57
            /// </summary>
            CH057,

            /// <summary>
            /// dsp input channel:58
            /// </summary>
            CH058,

            /// <summary>
            /// dsp input channel:59
            /// </summary>
            CH059,

            /// <summary>
            /// dsp input channel:60
            /// </summary>
            CH060,

            /// <summary>
            /// dsp input channel:61
            /// </summary>
            CH061,

            /// <summary>
            /// dsp input channel:62
            /// </summary>
            CH062,

            /// <summary>
            /// dsp input channel:63
            /// </summary>
            CH063,

            /// <summary>
            /// dsp input channel:64
            /// </summary>
            CH064,

            /// <summary>
            /// dsp input channel:65
            /// </summary>
            CH065,

            /// <summary>
            /// dsp input channel:66
            /// </summary>
            CH066,

            /// <summary>
            /// dsp input channel:67
            /// </summary>
            CH067,

            /// <summary>
            /// dsp input channel:68
            /// </summary>
            CH068,

            /// <summary>
            /// dsp input channel:69
            /// </summary>
            CH069,

            /// <summary>
            /// dsp input channel:70
            /// </summary>
            CH070,

            /// <summary>
            /// dsp input channel:71
            /// </summary>
            CH071,

            /// <summary>
            /// dsp input channel:72
            /// </summary>
            CH072,

            /// <summary>
            /// dsp input channel:73
            /// </summary>
            CH073,

            /// <summary>
            /// dsp input channel:74
            /// </summary>
            CH074,

            /// <summary>
            /// dsp input channel:75
            /// </summary>
            CH075,

            /// <summary>
            /// dsp input channel:76
            /// </summary>
            CH076,

            /// <summary>
            /// dsp input channel:77
            /// </summary>
            CH077,

            /// <summary>
            /// dsp input channel:78
            /// </summary>
            CH078,

            /// <summary>
            /// dsp input channel:79
            /// </summary>
            CH079,

            /// <summary>
            /// dsp input channel:80
            /// </summary>
            CH080,

            /// <summary>
            /// dsp input channel:81
            /// </summary>
            CH081,

            /// <summary>
            /// dsp input channel:82
            /// </summary>
            CH082,

            /// <summary>
            /// dsp input channel:83
            /// </summary>
            CH083,

            /// <summary>
            /// dsp input channel:84
            /// </summary>
            CH084,

            /// <summary>
            /// dsp input channel:85
            /// </summary>
            CH085,

            /// <summary>
            /// dsp input channel:86
            /// </summary>
            CH086,

            /// <summary>
            /// dsp input channel:87
            /// </summary>
            CH087,

            /// <summary>
            /// dsp input channel:88
            /// </summary>
            CH088,

            /// <summary>
            /// dsp input channel:89
            /// </summary>
            CH089,

            /// <summary>
            /// dsp input channel:90
            /// </summary>
            CH090,

            /// <summary>
            /// dsp input channel:91
            /// </summary>
            CH091,

            /// <summary>
            /// dsp input channel:92
            /// </summary>
            CH092,

            /// <summary>
            /// dsp input channel:93
            /// </summary>
            CH093,

            /// <summary>
            /// dsp input channel:94
            /// </summary>
            CH094,

            /// <summary>
            /// dsp input channel:95
            /// </summary>
            CH095,

            /// <summary>
            /// dsp input channel:96
            /// </summary>
            CH096,

            /// <summary>
            /// dsp input channel:97
            /// </summary>
            CH097,

            /// <summary>
            /// dsp input channel:98
            /// </summary>
            CH098,

            /// <summary>
            /// dsp input channel:99
            /// </summary>
            CH099,

            /// <summary>
            /// dsp input channel:100
            /// </summary>
            CH100,

            /// <summary>
            /// dsp input channel:101
            /// </summary>
            CH101,

            /// <summary>
            /// dsp input channel:102
            /// </summary>
            CH102,

            /// <summary>
            /// dsp input channel:103
            /// </summary>
            CH103,

            /// <summary>
            /// dsp input channel:104
            /// </summary>
            CH104,

            /// <summary>
            /// dsp input channel:105
            /// </summary>
            CH105,

            /// <summary>
            /// dsp input channel:106
            /// </summary>
            CH106,

            /// <summary>
            /// dsp input channel:107
            /// </summary>
            CH107,

            /// <summary>
            /// dsp input channel:108
            /// </summary>
            CH108,

            /// <summary>
            /// dsp input channel:109
            /// </summary>
            CH109,

            /// <summary>
            /// dsp input channel:110
            /// </summary>
            CH110,

            /// <summary>
            /// dsp input channel:111
            /// </summary>
            CH111,

            /// <summary>
            /// dsp input channel:112
            /// </summary>
            CH112,

            /// <summary>
            /// dsp input channel:113
            /// </summary>
            CH113,

            /// <summary>
            /// dsp input channel:114
            /// </summary>
            CH114,

            /// <summary>
            /// dsp input channel:115
            /// </summary>
            CH115,

            /// <summary>
            /// dsp input channel:116
            /// </summary>
            CH116,

            /// <summary>
            /// dsp input channel:117
            /// </summary>
            CH117,

            /// <summary>
            /// dsp input channel:118
            /// </summary>
            CH118,

            /// <summary>
            /// dsp input channel:119
            /// </summary>
            CH119,

            /// <summary>
            /// dsp input channel:120
            /// </summary>
            CH120,

            /// <summary>
            /// dsp input channel:121
            /// </summary>
            CH121,

            /// <summary>
            /// dsp input channel:122
            /// </summary>
            CH122,

            /// <summary>
            /// dsp input channel:123
            /// </summary>
            CH123,

            /// <summary>
            /// dsp input channel:124
            /// </summary>
            CH124,

            /// <summary>
            /// dsp input channel:125
            /// </summary>
            CH125,

            /// <summary>
            /// dsp input channel:126
            /// </summary>
            CH126,

            /// <summary>
            /// dsp input channel:127
            /// </summary>
            CH127,

            /// <summary>
            /// dsp input channel:128
            /// </summary>
            CH128,

            /// <summary>
            /// dsp input channel:129
            /// </summary>
            BUS_01,

            /// <summary>
            /// dsp input channel:130
            /// </summary>
            BUS_02,

            /// <summary>
            /// dsp input channel:131
            /// </summary>
            BUS_03,

            /// <summary>
            /// dsp input channel:132
            /// </summary>
            BUS_04,

            /// <summary>
            /// dsp input channel:133
            /// </summary>
            BUS_05,

            /// <summary>
            /// dsp input channel:134
            /// </summary>
            BUS_06,

            /// <summary>
            /// dsp input channel:135
            /// </summary>
            BUS_07,

            /// <summary>
            /// dsp input channel:136
            /// </summary>
            BUS_08,

            /// <summary>
            /// dsp input channel:137
            /// </summary>
            BUS_09,

            /// <summary>
            /// dsp input channel:138
            /// </summary>
            BUS_10,

            /// <summary>
            /// dsp input channel:139
            /// </summary>
            BUS_11,

            /// <summary>
            /// dsp input channel:140
            /// </summary>
            BUS_12,

            /// <summary>
            /// dsp input channel:141
            /// </summary>
            BUS_13,

            /// <summary>
            /// dsp input channel:142
            /// </summary>
            BUS_14,

            /// <summary>
            /// dsp input channel:143
            /// </summary>
            BUS_15,

            /// <summary>
            /// dsp input channel:144
            /// </summary>
            BUS_16,

            /// <summary>
            /// dsp input channel:145
            /// </summary>
            BUS_17,

            /// <summary>
            /// dsp input channel:146
            /// </summary>
            BUS_18,

            /// <summary>
            /// dsp input channel:147
            /// </summary>
            BUS_19,

            /// <summary>
            /// dsp input channel:148
            /// </summary>
            BUS_20,

            /// <summary>
            /// dsp input channel:149
            /// </summary>
            BUS_21,

            /// <summary>
            /// dsp input channel:150
            /// </summary>
            BUS_22,

            /// <summary>
            /// dsp input channel:151
            /// </summary>
            BUS_23,

            /// <summary>
            /// dsp input channel:152
            /// </summary>
            BUS_24,

            /// <summary>
            /// dsp input channel:153
            /// </summary>
            BUS_25,

            /// <summary>
            /// dsp input channel:154
            /// </summary>
            BUS_26,

            /// <summary>
            /// dsp input channel:155
            /// </summary>
            BUS_27,

            /// <summary>
            /// dsp input channel:156
            /// </summary>
            BUS_28,

            /// <summary>
            /// dsp input channel:157
            /// </summary>
            BUS_29,

            /// <summary>
            /// dsp input channel:158
            /// </summary>
            BUS_30,

            /// <summary>
            /// dsp input channel:159
            /// </summary>
            BUS_31,

            /// <summary>
            /// dsp input channel:160
            /// </summary>
            BUS_32,

            /// <summary>
            /// dsp input channel:161
            /// </summary>
            BUS_33,

            /// <summary>
            /// dsp input channel:162
            /// </summary>
            BUS_34,

            /// <summary>
            /// dsp input channel:163
            /// </summary>
            BUS_35,

            /// <summary>
            /// dsp input channel:164
            /// </summary>
            BUS_36,

            /// <summary>
            /// dsp input channel:165
            /// </summary>
            BUS_37,

            /// <summary>
            /// dsp input channel:166
            /// </summary>
            BUS_38,

            /// <summary>
            /// dsp input channel:167
            /// </summary>
            BUS_39,

            /// <summary>
            /// dsp input channel:168
            /// </summary>
            BUS_40,

            /// <summary>
            /// dsp input channel:169
            /// </summary>
            BUS_41,

            /// <summary>
            /// dsp input channel:170
            /// </summary>
            BUS_42,

            /// <summary>
            /// dsp input channel:171
            /// </summary>
            BUS_43,

            /// <summary>
            /// dsp input channel:172
            /// </summary>
            BUS_44,

            /// <summary>
            /// dsp input channel:173
            /// </summary>
            BUS_45,

            /// <summary>
            /// dsp input channel:174
            /// </summary>
            BUS_46,

            /// <summary>
            /// dsp input channel:175
            /// </summary>
            BUS_47,

            /// <summary>
            /// dsp input channel:176
            /// </summary>
            BUS_48,

            /// <summary>
            /// dsp input channel:177
            /// </summary>
            BUS_49,

            /// <summary>
            /// dsp input channel:178
            /// </summary>
            BUS_50,

            /// <summary>
            /// dsp input channel:179
            /// </summary>
            BUS_51,

            /// <summary>
            /// dsp input channel:180
            /// </summary>
            BUS_52,

            /// <summary>
            /// dsp input channel:181
            /// </summary>
            BUS_53,

            /// <summary>
            /// dsp input channel:182
            /// </summary>
            BUS_54,

            /// <summary>
            /// dsp input channel:183
            /// </summary>
            BUS_55,

            /// <summary>
            /// dsp input channel:184
            /// </summary>
            BUS_56,

            /// <summary>
            /// dsp input channel:185
            /// </summary>
            MAIN_OUT_Left,

            /// <summary>
            /// dsp input channel:186
            /// </summary>
            MAIN_OUT_Right,

            /// <summary>
            /// dsp input channel:187
            /// </summary>
            MAIN_OUT_Centre,

            /// <summary>
            /// dsp input channel:188
            /// </summary>
            Mon_OUT_Left,

            /// <summary>
            /// dsp input channel:189
            /// </summary>
            Mon_OUT_Right,

            /// <summary>
            /// dsp input channel:190
            /// </summary>
            Mon_OUT_Wedge,

            /// <summary>
            /// dsp input channel:191
            /// </summary>
            Phones_OUT_Left,

            /// <summary>
            /// dsp input channel:192
            /// </summary>
            Phones_OUT_Right,

            /// <summary>
            /// dsp input channel:193
            /// </summary>
            DUMMY
        };

        /// <summary>
        /// lookup62 enum
        /// </summary>
        public enum TA_Sport_Mapping_lookup62 : ushort
        {
            /// <summary>
            /// dsp input channel:1
            /// </summary>
            CH001 = 0,

            /// <summary>
            /// dsp input channel:2
            /// </summary>
            CH002,

            /// <summary>
            /// dsp input channel:3
            /// </summary>
            CH003,

            /// <summary>
            /// dsp input channel:4
            /// </summary>
            CH004,

            /// <summary>
            /// dsp input channel:5
            /// </summary>
            CH005,

            /// <summary>
            /// dsp input channel:6
            /// </summary>
            CH006,

            /// <summary>
            /// dsp input channel:7
            /// </summary>
            CH007,

            /// <summary>
            /// dsp input channel:8
            /// </summary>
            CH008,

            /// <summary>
            /// dsp input channel:9
            /// </summary>
            CH009,

            /// <summary>
            /// dsp input channel:10
            /// </summary>
            CH010,

            /// <summary>
            /// dsp input channel:11
            /// </summary>
            CH011,

            /// <summary>
            /// dsp input channel:12
            /// </summary>
            CH012,

            /// <summary>
            /// dsp input channel:13
            /// </summary>
            CH013,

            /// <summary>
            /// dsp input channel:14
            /// </summary>
            CH014,

            /// <summary>
            /// dsp input channel:15
            /// </summary>
            CH015,

            /// <summary>
            /// dsp input channel:16
            /// </summary>
            CH016,

            /// <summary>
            /// dsp input channel:17
            /// </summary>
            CH017,

            /// <summary>
            /// dsp input channel:18
            /// </summary>
            CH018,

            /// <summary>
            /// dsp input channel:19
            /// </summary>
            CH019,

            /// <summary>
            /// dsp input channel:20
            /// </summary>
            CH020,

            /// <summary>
            /// dsp input channel:21
            /// </summary>
            CH021,

            /// <summary>
            /// dsp input channel:22
            /// </summary>
            CH022,

            /// <summary>
            /// dsp input channel:23
            /// </summary>
            CH023,

            /// <summary>
            /// dsp input channel:24
            /// </summary>
            CH024,

            /// <summary>
            /// dsp input channel:25
            /// </summary>
            CH025,

            /// <summary>
            /// dsp input channel:26
            /// </summary>
            CH026,

            /// <summary>
            /// dsp input channel:27
            /// </summary>
            CH027,

            /// <summary>
            /// dsp input channel:28
            /// </summary>
            CH028,

            /// <summary>
            /// dsp input channel:29
            /// </summary>
            CH029,

            /// <summary>
            /// dsp input channel:30
            /// </summary>
            CH030,

            /// <summary>
            /// dsp input channel:31
            /// </summary>
            CH031,

            /// <summary>
            /// dsp input channel:32
            /// </summary>
            CH032,

            /// <summary>
            /// dsp input channel:33
            /// </summary>
            CH033,

            /// <summary>
            /// dsp input channel:34
            /// </summary>
            CH034,

            /// <summary>
            /// dsp input channel:35
            /// </summary>
            CH035,

            /// <summary>
            /// dsp input channel:36
            /// </summary>
            CH036,

            /// <summary>
            /// dsp input channel:37
            /// </summary>
            CH037,

            /// <summary>
            /// dsp input channel:38
            /// </summary>
            CH038,

            /// <summary>
            /// dsp input channel:39
            /// </summary>
            CH039,

            /// <summary>
            /// dsp input channel:40
            /// </summary>
            CH040,

            /// <summary>
            /// dsp input channel:41
            /// </summary>
            CH041,

            /// <summary>
            /// dsp input channel:42
            /// </summary>
            CH042,

            /// <summary>
            /// dsp input channel:43
            /// </summary>
            CH043,

            /// <summary>
            /// dsp input channel:44
            /// </summary>
            CH044,

            /// <summary>
            /// dsp input channel:45
            /// </summary>
            CH045,

            /// <summary>
            /// dsp input channel:46
            /// </summary>
            CH046,

            /// <summary>
            /// dsp input channel:47
            /// </summary>
            CH047,

            /// <summary>
            /// dsp input channel:48
            /// </summary>
            CH048,

            /// <summary>
            /// dsp input channel:49
            /// </summary>
            CH049,

            /// <summary>
            /// dsp input channel:50
            /// </summary>
            CH050,

            /// <summary>
            /// dsp input channel:51
            /// </summary>
            CH051,

            /// <summary>
            /// dsp input channel:52
            /// </summary>
            CH052,

            /// <summary>
            /// dsp input channel:53
            /// </summary>
            CH053,

            /// <summary>
            /// dsp input channel:54
            /// </summary>
            CH054,

            /// <summary>
            /// dsp input channel:55
            /// </summary>
            CH055,

            /// <summary>
            /// dsp input channel:56
            /// </summary>
            CH056,

            /// <summary>
            /// dsp input channel:57
            /// </summary>
            CH057,

            /// <summary>
            /// dsp input channel:58
            /// </summary>
            CH058,

            /// <summary>
            /// dsp input channel:59
            /// </summary>
            CH059,

            /// <summary>
            /// dsp input channel:60
            /// </summary>
            CH060,

            /// <summary>
            /// dsp input channel:61
            /// </summary>
            CH061,

            /// <summary>
            /// dsp input channel:62
            /// </summary>
            CH062,

            /// <summary>
            /// dsp input channel:63
            /// </summary>
            CH063,

            /// <summary>
            /// dsp input channel:64
            /// </summary>
            CH064,

            /// <summary>
            /// dsp input channel:65
            /// </summary>
            CH065,

            /// <summary>
            /// dsp input channel:66
            /// </summary>
            CH066,

            /// <summary>
            /// dsp input channel:67
            /// </summary>
            CH067,

            /// <summary>
            /// dsp input channel:68
            /// </summary>
            CH068,

            /// <summary>
            /// dsp input channel:69
            /// </summary>
            CH069,

            /// <summary>
            /// dsp input channel:70
            /// </summary>
            CH070,

            /// <summary>
            /// dsp input channel:71
            /// </summary>
            CH071,

            /// <summary>
            /// dsp input channel:72
            /// </summary>
            CH072,

            /// <summary>
            /// dsp input channel:73
            /// </summary>
            CH073,

            /// <summary>
            /// dsp input channel:74
            /// </summary>
            CH074,

            /// <summary>
            /// dsp input channel:75
            /// </summary>
            CH075,

            /// <summary>
            /// dsp input channel:76
            /// </summary>
            CH076,

            /// <summary>
            /// dsp input channel:77
            /// </summary>
            CH077,

            /// <summary>
            /// dsp input channel:78
            /// </summary>
            CH078,

            /// <summary>
            /// dsp input channel:79
            /// </summary>
            CH079,

            /// <summary>
            /// dsp input channel:80
            /// </summary>
            CH080,

            /// <summary>
            /// dsp input channel:81
            /// </summary>
            CH081,

            /// <summary>
            /// dsp input channel:82
            /// </summary>
            CH082,

            /// <summary>
            /// dsp input channel:83
            /// </summary>
            CH083,

            /// <summary>
            /// dsp input channel:84
            /// </summary>
            CH084,

            /// <summary>
            /// dsp input channel:85
            /// </summary>
            CH085,

            /// <summary>
            /// dsp input channel:86
            /// </summary>
            CH086,

            /// <summary>
            /// dsp input channel:87
            /// </summary>
            CH087,

            /// <summary>
            /// dsp input channel:88
            /// </summary>
            CH088,

            /// <summary>
            /// dsp input channel:89
            /// </summary>
            CH089,

            /// <summary>
            /// dsp input channel:90
            /// </summary>
            CH090,

            /// <summary>
            /// dsp input channel:91
            /// </summary>
            CH091,

            /// <summary>
            /// dsp input channel:92
            /// </summary>
            CH092,

            /// <summary>
            /// dsp input channel:93
            /// </summary>
            CH093,

            /// <summary>
            /// dsp input channel:94
            /// </summary>
            CH094,

            /// <summary>
            /// dsp input channel:95
            /// </summary>
            CH095,

            /// <summary>
            /// dsp input channel:96
            /// </summary>
            CH096,

            /// <summary>
            /// dsp input channel:97
            /// </summary>
            CH097,

            /// <summary>
            /// dsp input channel:98
            /// </summary>
            CH098,

            /// <summary>
            /// dsp input channel:99
            /// </summary>
            CH099,

            /// <summary>
            /// dsp input channel:100
            /// </summary>
            CH100,

            /// <summary>
            /// dsp input channel:101
            /// </summary>
            CH101,

            /// <summary>
            /// dsp input channel:102
            /// </summary>
            CH102,

            /// <summary>
            /// dsp input channel:103
            /// </summary>
            CH103,

            /// <summary>
            /// dsp input channel:104
            /// </summary>
            CH104,

            /// <summary>
            /// dsp input channel:105
            /// </summary>
            CH105,

            /// <summary>
            /// dsp input channel:106
            /// </summary>
            CH106,

            /// <summary>
            /// dsp input channel:107
            /// </summary>
            CH107,

            /// <summary>
            /// dsp input channel:108
            /// </summary>
            CH108,

            /// <summary>
            /// dsp input channel:109
            /// </summary>
            CH109,

            /// <summary>
            /// dsp input channel:110
            /// </summary>
            CH110,

            /// <summary>
            /// dsp input channel:111
            /// </summary>
            CH111,

            /// <summary>
            /// dsp input channel:112
            /// </summary>
            CH112,

            /// <summary>
            /// dsp input channel:113
            /// </summary>
            CH113,

            /// <summary>
            /// dsp input channel:114
            /// </summary>
            CH114,

            /// <summary>
            /// dsp input channel:115
            /// </summary>
            CH115,

            /// <summary>
            /// dsp input channel:116
            /// </summary>
            CH116,

            /// <summary>
            /// dsp input channel:117
            /// </summary>
            CH117,

            /// <summary>
            /// dsp input channel:118
            /// </summary>
            CH118,

            /// <summary>
            /// dsp input channel:119
            /// </summary>
            CH119,

            /// <summary>
            /// dsp input channel:120
            /// </summary>
            CH120,

            /// <summary>
            /// dsp input channel:121
            /// </summary>
            CH121,

            /// <summary>
            /// dsp input channel:122
            /// </summary>
            CH122,

            /// <summary>
            /// dsp input channel:123
            /// </summary>
            CH123,

            /// <summary>
            /// dsp input channel:124
            /// </summary>
            CH124,

            /// <summary>
            /// dsp input channel:125
            /// </summary>
            CH125,

            /// <summary>
            /// dsp input channel:126
            /// </summary>
            CH126,

            /// <summary>
            /// dsp input channel:127
            /// </summary>
            CH127,

            /// <summary>
            /// dsp input channel:128
            /// </summary>
            CH128,

            /// <summary>
            /// dsp input channel:129
            /// </summary>
            BUS_01,

            /// <summary>
            /// dsp input channel:130
            /// </summary>
            BUS_02,

            /// <summary>
            /// dsp input channel:131
            /// </summary>
            BUS_03,

            /// <summary>
            /// dsp input channel:132
            /// </summary>
            BUS_04,

            /// <summary>
            /// dsp input channel:133
            /// </summary>
            BUS_05,

            /// <summary>
            /// dsp input channel:134
            /// </summary>
            BUS_06,

            /// <summary>
            /// dsp input channel:135
            /// </summary>
            BUS_07,

            /// <summary>
            /// dsp input channel:136
            /// </summary>
            BUS_08,

            /// <summary>
            /// dsp input channel:137
            /// </summary>
            BUS_09,

            /// <summary>
            /// dsp input channel:138
            /// </summary>
            BUS_10,

            /// <summary>
            /// dsp input channel:139
            /// </summary>
            BUS_11,

            /// <summary>
            /// dsp input channel:140
            /// </summary>
            BUS_12,

            /// <summary>
            /// dsp input channel:141
            /// </summary>
            BUS_13,

            /// <summary>
            /// dsp input channel:142
            /// </summary>
            BUS_14,

            /// <summary>
            /// dsp input channel:143
            /// </summary>
            BUS_15,

            /// <summary>
            /// dsp input channel:144
            /// </summary>
            BUS_16,

            /// <summary>
            /// dsp input channel:145
            /// </summary>
            BUS_17,

            /// <summary>
            /// dsp input channel:146
            /// </summary>
            BUS_18,

            /// <summary>
            /// dsp input channel:147
            /// </summary>
            BUS_19,

            /// <summary>
            /// dsp input channel:148
            /// </summary>
            BUS_20,

            /// <summary>
            /// dsp input channel:149
            /// </summary>
            BUS_21,

            /// <summary>
            /// dsp input channel:150
            /// </summary>
            BUS_22,

            /// <summary>
            /// dsp input channel:151
            /// </summary>
            BUS_23,

            /// <summary>
            /// dsp input channel:152
            /// </summary>
            BUS_24,

            /// <summary>
            /// dsp input channel:153
            /// </summary>
            BUS_25,

            /// <summary>
            /// dsp input channel:154
            /// </summary>
            BUS_26,

            /// <summary>
            /// dsp input channel:155
            /// </summary>
            BUS_27,

            /// <summary>
            /// dsp input channel:156
            /// </summary>
            BUS_28,

            /// <summary>
            /// dsp input channel:157
            /// </summary>
            BUS_29,

            /// <summary>
            /// dsp input channel:158
            /// </summary>
            BUS_30,

            /// <summary>
            /// dsp input channel:159
            /// </summary>
            BUS_31,

            /// <summary>
            /// dsp input channel:160
            /// </summary>
            BUS_32,

            /// <summary>
            /// dsp input channel:161
            /// </summary>
            BUS_33,

            /// <summary>
            /// dsp input channel:162
            /// </summary>
            BUS_34,

            /// <summary>
            /// dsp input channel:163
            /// </summary>
            BUS_35,

            /// <summary>
            /// dsp input channel:164
            /// </summary>
            BUS_36,

            /// <summary>
            /// dsp input channel:165
            /// </summary>
            BUS_37,

            /// <summary>
            /// dsp input channel:166
            /// </summary>
            BUS_38,

            /// <summary>
            /// dsp input channel:167
            /// </summary>
            BUS_39,

            /// <summary>
            /// dsp input channel:168
            /// </summary>
            BUS_40,

            /// <summary>
            /// dsp input channel:169
            /// </summary>
            BUS_41,

            /// <summary>
            /// dsp input channel:170
            /// </summary>
            BUS_42,

            /// <summary>
            /// dsp input channel:171
            /// </summary>
            BUS_43,

            /// <summary>
            /// dsp input channel:172
            /// </summary>
            BUS_44,

            /// <summary>
            /// dsp input channel:173
            /// </summary>
            BUS_45,

            /// <summary>
            /// dsp input channel:174
            /// </summary>
            BUS_46,

            /// <summary>
            /// dsp input channel:175
            /// </summary>
            BUS_47,

            /// <summary>
            /// dsp input channel:176
            /// </summary>
            BUS_48,

            /// <summary>
            /// dsp input channel:177
            /// </summary>
            BUS_49,

            /// <summary>
            /// dsp input channel:178
            /// </summary>
            BUS_50,

            /// <summary>
            /// dsp input channel:179
            /// </summary>
            BUS_51,

            /// <summary>
            /// dsp input channel:180
            /// </summary>
            BUS_52,

            /// <summary>
            /// dsp input channel:181
            /// </summary>
            BUS_53,

            /// <summary>
            /// dsp input channel:182
            /// </summary>
            BUS_54,

            /// <summary>
            /// dsp input channel:183
            /// </summary>
            BUS_55,

            /// <summary>
            /// dsp input channel:184
            /// </summary>
            BUS_56,

            /// <summary>
            /// dsp input channel:185
            /// </summary>
            BUS_57,

            /// <summary>
            /// dsp input channel:186
            /// </summary>
            BUS_58,

            /// <summary>
            /// dsp input channel:187
            /// </summary>
            BUS_59,

            /// <summary>
            /// dsp input channel:188
            /// </summary>
            BUS_60,

            /// <summary>
            /// dsp input channel:189
            /// </summary>
            BUS_61,

            /// <summary>
            /// dsp input channel:190
            /// </summary>
            BUS_62,

            /// <summary>
            /// dsp input channel:191
            /// </summary>
            Phones_OUT_Left,

            /// <summary>
            /// dsp input channel:192
            /// </summary>
            Phones_OUT_Right,

            /// <summary>
            /// dsp input channel:193
            /// </summary>
            DUMMY
        };
    }
}
