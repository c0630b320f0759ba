/*
 * Splits timing work into matched before-and-after hooks for up to 1024 separately numbered slots,
 * and hands all real work to ModTimer. Each P method calls ModTimer.Enter with no argument and
 * hands its int result back through an out parameter. The F method with the same number takes that
 * int back and calls ModTimer.Exit with its own slot number and the value. Slots has no fields, so
 * whatever is kept across calls lives behind ModTimer. The caller keeps the value between the two
 * calls, and the pair only works as intended when P{n} runs first and its value reaches F{n} with
 * the same n.
 */
namespace PerfWatcher {
  /// <summary>
  /// The class is static and has no fields, so it keeps no count, table or flag of its own. The
  /// slot number is written into each F method as a constant, so a method needs no field, closure
  /// or argument to know its slot. That is why there is one method pair per slot instead of one
  /// method taking an index. Nothing here checks that P and F are called in order or in matching
  /// pairs; Slots only passes values through.
  /// </summary>
  static class Slots {
    /// <summary>
    /// Count is the number of pairs written out below, P0/F0 through P1023/F1023, which gives 1024
    /// pairs and usable indices 0 to Count - 1. It is a const, so its value is fixed at compile
    /// time and copied into any code that reads it. Changing it adds or removes no methods. For
    /// example, if it were raised to 2048, slots 1024 to 2047 would still have no methods, so it
    /// must stay equal to the number of pairs actually defined.
    /// </summary>
    public const int Count = 1024;
    /// <summary>
    /// P methods pass no slot number to ModTimer.Enter, so the value Enter returns cannot depend on
    /// which slot is being opened, and all 1024 P methods behave alike. The result goes into the
    /// caller-provided out variable rather than a field of Slots. Two overlapping or recursive uses
    /// of the same slot therefore each keep their own value and do not overwrite each other here.
    /// The out parameter is always assigned, since the body has a single statement that does so.
    /// </summary>
    public static void P0 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F methods take the value by plain int parameter, so F0 gets its own copy and nothing it does
    /// changes the caller's variable. The slot number sent to ModTimer.Exit comes only from the
    /// literal in the F method, never from the value. If the value from P0 were handed to F7
    /// instead, Exit would receive 7 with P0's value, so the numbers of a P and F pair must match.
    /// If F0 runs without P0 before it, Exit still receives 0 and whatever int the caller passes.
    /// </summary>
    public static void F0 (int __state) { ModTimer.Exit (0, __state); }
    /// <summary>
    /// P1 shows that every P method is interchangeable apart from its name: the body is the same
    /// Enter call with no index. Only the paired F method tells the slots apart.
    /// </summary>
    public static void P1 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F1 sends 1 to ModTimer.Exit. Slot numbers follow the method name exactly, so F1 maps to
    /// index 1, the second of the Count slots, counting from 0.
    /// </summary>
    public static void F1 (int __state) { ModTimer.Exit (1, __state); }
    public static void P2 (out int __state) { __state = ModTimer.Enter (); }
    public static void F2 (int __state) { ModTimer.Exit (2, __state); }
    public static void P3 (out int __state) { __state = ModTimer.Enter (); }
    public static void F3 (int __state) { ModTimer.Exit (3, __state); }
    public static void P4 (out int __state) { __state = ModTimer.Enter (); }
    public static void F4 (int __state) { ModTimer.Exit (4, __state); }
    public static void P5 (out int __state) { __state = ModTimer.Enter (); }
    public static void F5 (int __state) { ModTimer.Exit (5, __state); }
    public static void P6 (out int __state) { __state = ModTimer.Enter (); }
    public static void F6 (int __state) { ModTimer.Exit (6, __state); }
    public static void P7 (out int __state) { __state = ModTimer.Enter (); }
    public static void F7 (int __state) { ModTimer.Exit (7, __state); }
    public static void P8 (out int __state) { __state = ModTimer.Enter (); }
    public static void F8 (int __state) { ModTimer.Exit (8, __state); }
    public static void P9 (out int __state) { __state = ModTimer.Enter (); }
    public static void F9 (int __state) { ModTimer.Exit (9, __state); }
    public static void P10 (out int __state) { __state = ModTimer.Enter (); }
    public static void F10 (int __state) { ModTimer.Exit (10, __state); }
    public static void P11 (out int __state) { __state = ModTimer.Enter (); }
    public static void F11 (int __state) { ModTimer.Exit (11, __state); }
    public static void P12 (out int __state) { __state = ModTimer.Enter (); }
    public static void F12 (int __state) { ModTimer.Exit (12, __state); }
    public static void P13 (out int __state) { __state = ModTimer.Enter (); }
    public static void F13 (int __state) { ModTimer.Exit (13, __state); }
    public static void P14 (out int __state) { __state = ModTimer.Enter (); }
    public static void F14 (int __state) { ModTimer.Exit (14, __state); }
    public static void P15 (out int __state) { __state = ModTimer.Enter (); }
    public static void F15 (int __state) { ModTimer.Exit (15, __state); }
    public static void P16 (out int __state) { __state = ModTimer.Enter (); }
    public static void F16 (int __state) { ModTimer.Exit (16, __state); }
    public static void P17 (out int __state) { __state = ModTimer.Enter (); }
    public static void F17 (int __state) { ModTimer.Exit (17, __state); }
    public static void P18 (out int __state) { __state = ModTimer.Enter (); }
    public static void F18 (int __state) { ModTimer.Exit (18, __state); }
    public static void P19 (out int __state) { __state = ModTimer.Enter (); }
    public static void F19 (int __state) { ModTimer.Exit (19, __state); }
    public static void P20 (out int __state) { __state = ModTimer.Enter (); }
    public static void F20 (int __state) { ModTimer.Exit (20, __state); }
    public static void P21 (out int __state) { __state = ModTimer.Enter (); }
    public static void F21 (int __state) { ModTimer.Exit (21, __state); }
    public static void P22 (out int __state) { __state = ModTimer.Enter (); }
    public static void F22 (int __state) { ModTimer.Exit (22, __state); }
    public static void P23 (out int __state) { __state = ModTimer.Enter (); }
    public static void F23 (int __state) { ModTimer.Exit (23, __state); }
    public static void P24 (out int __state) { __state = ModTimer.Enter (); }
    public static void F24 (int __state) { ModTimer.Exit (24, __state); }
    public static void P25 (out int __state) { __state = ModTimer.Enter (); }
    public static void F25 (int __state) { ModTimer.Exit (25, __state); }
    public static void P26 (out int __state) { __state = ModTimer.Enter (); }
    public static void F26 (int __state) { ModTimer.Exit (26, __state); }
    public static void P27 (out int __state) { __state = ModTimer.Enter (); }
    public static void F27 (int __state) { ModTimer.Exit (27, __state); }
    public static void P28 (out int __state) { __state = ModTimer.Enter (); }
    public static void F28 (int __state) { ModTimer.Exit (28, __state); }
    public static void P29 (out int __state) { __state = ModTimer.Enter (); }
    public static void F29 (int __state) { ModTimer.Exit (29, __state); }
    public static void P30 (out int __state) { __state = ModTimer.Enter (); }
    public static void F30 (int __state) { ModTimer.Exit (30, __state); }
    public static void P31 (out int __state) { __state = ModTimer.Enter (); }
    public static void F31 (int __state) { ModTimer.Exit (31, __state); }
    public static void P32 (out int __state) { __state = ModTimer.Enter (); }
    public static void F32 (int __state) { ModTimer.Exit (32, __state); }
    public static void P33 (out int __state) { __state = ModTimer.Enter (); }
    public static void F33 (int __state) { ModTimer.Exit (33, __state); }
    public static void P34 (out int __state) { __state = ModTimer.Enter (); }
    public static void F34 (int __state) { ModTimer.Exit (34, __state); }
    public static void P35 (out int __state) { __state = ModTimer.Enter (); }
    public static void F35 (int __state) { ModTimer.Exit (35, __state); }
    public static void P36 (out int __state) { __state = ModTimer.Enter (); }
    public static void F36 (int __state) { ModTimer.Exit (36, __state); }
    public static void P37 (out int __state) { __state = ModTimer.Enter (); }
    public static void F37 (int __state) { ModTimer.Exit (37, __state); }
    public static void P38 (out int __state) { __state = ModTimer.Enter (); }
    public static void F38 (int __state) { ModTimer.Exit (38, __state); }
    public static void P39 (out int __state) { __state = ModTimer.Enter (); }
    public static void F39 (int __state) { ModTimer.Exit (39, __state); }
    public static void P40 (out int __state) { __state = ModTimer.Enter (); }
    public static void F40 (int __state) { ModTimer.Exit (40, __state); }
    public static void P41 (out int __state) { __state = ModTimer.Enter (); }
    public static void F41 (int __state) { ModTimer.Exit (41, __state); }
    public static void P42 (out int __state) { __state = ModTimer.Enter (); }
    public static void F42 (int __state) { ModTimer.Exit (42, __state); }
    public static void P43 (out int __state) { __state = ModTimer.Enter (); }
    public static void F43 (int __state) { ModTimer.Exit (43, __state); }
    public static void P44 (out int __state) { __state = ModTimer.Enter (); }
    public static void F44 (int __state) { ModTimer.Exit (44, __state); }
    public static void P45 (out int __state) { __state = ModTimer.Enter (); }
    public static void F45 (int __state) { ModTimer.Exit (45, __state); }
    public static void P46 (out int __state) { __state = ModTimer.Enter (); }
    public static void F46 (int __state) { ModTimer.Exit (46, __state); }
    public static void P47 (out int __state) { __state = ModTimer.Enter (); }
    public static void F47 (int __state) { ModTimer.Exit (47, __state); }
    public static void P48 (out int __state) { __state = ModTimer.Enter (); }
    public static void F48 (int __state) { ModTimer.Exit (48, __state); }
    public static void P49 (out int __state) { __state = ModTimer.Enter (); }
    public static void F49 (int __state) { ModTimer.Exit (49, __state); }
    public static void P50 (out int __state) { __state = ModTimer.Enter (); }
    public static void F50 (int __state) { ModTimer.Exit (50, __state); }
    public static void P51 (out int __state) { __state = ModTimer.Enter (); }
    public static void F51 (int __state) { ModTimer.Exit (51, __state); }
    public static void P52 (out int __state) { __state = ModTimer.Enter (); }
    public static void F52 (int __state) { ModTimer.Exit (52, __state); }
    public static void P53 (out int __state) { __state = ModTimer.Enter (); }
    public static void F53 (int __state) { ModTimer.Exit (53, __state); }
    public static void P54 (out int __state) { __state = ModTimer.Enter (); }
    public static void F54 (int __state) { ModTimer.Exit (54, __state); }
    public static void P55 (out int __state) { __state = ModTimer.Enter (); }
    public static void F55 (int __state) { ModTimer.Exit (55, __state); }
    public static void P56 (out int __state) { __state = ModTimer.Enter (); }
    public static void F56 (int __state) { ModTimer.Exit (56, __state); }
    public static void P57 (out int __state) { __state = ModTimer.Enter (); }
    public static void F57 (int __state) { ModTimer.Exit (57, __state); }
    public static void P58 (out int __state) { __state = ModTimer.Enter (); }
    public static void F58 (int __state) { ModTimer.Exit (58, __state); }
    public static void P59 (out int __state) { __state = ModTimer.Enter (); }
    public static void F59 (int __state) { ModTimer.Exit (59, __state); }
    public static void P60 (out int __state) { __state = ModTimer.Enter (); }
    public static void F60 (int __state) { ModTimer.Exit (60, __state); }
    public static void P61 (out int __state) { __state = ModTimer.Enter (); }
    public static void F61 (int __state) { ModTimer.Exit (61, __state); }
    public static void P62 (out int __state) { __state = ModTimer.Enter (); }
    public static void F62 (int __state) { ModTimer.Exit (62, __state); }
    public static void P63 (out int __state) { __state = ModTimer.Enter (); }
    public static void F63 (int __state) { ModTimer.Exit (63, __state); }
    /// <summary>
    /// P64 opens slot 64, the first slot after the first 64 (0 to 63). As with every P method, the
    /// number matters only for picking the matching F64 later; Enter itself gets nothing that says
    /// 64.
    /// </summary>
    public static void P64 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F64 passes 64, a fixed literal, together with the value from P64. If a caller mixed up P64
    /// and F63, Exit would get 63 with P64's value, since the index comes only from here.
    /// </summary>
    public static void F64 (int __state) { ModTimer.Exit (64, __state); }
    public static void P65 (out int __state) { __state = ModTimer.Enter (); }
    public static void F65 (int __state) { ModTimer.Exit (65, __state); }
    public static void P66 (out int __state) { __state = ModTimer.Enter (); }
    public static void F66 (int __state) { ModTimer.Exit (66, __state); }
    public static void P67 (out int __state) { __state = ModTimer.Enter (); }
    public static void F67 (int __state) { ModTimer.Exit (67, __state); }
    public static void P68 (out int __state) { __state = ModTimer.Enter (); }
    public static void F68 (int __state) { ModTimer.Exit (68, __state); }
    public static void P69 (out int __state) { __state = ModTimer.Enter (); }
    public static void F69 (int __state) { ModTimer.Exit (69, __state); }
    public static void P70 (out int __state) { __state = ModTimer.Enter (); }
    public static void F70 (int __state) { ModTimer.Exit (70, __state); }
    public static void P71 (out int __state) { __state = ModTimer.Enter (); }
    public static void F71 (int __state) { ModTimer.Exit (71, __state); }
    public static void P72 (out int __state) { __state = ModTimer.Enter (); }
    public static void F72 (int __state) { ModTimer.Exit (72, __state); }
    public static void P73 (out int __state) { __state = ModTimer.Enter (); }
    public static void F73 (int __state) { ModTimer.Exit (73, __state); }
    public static void P74 (out int __state) { __state = ModTimer.Enter (); }
    public static void F74 (int __state) { ModTimer.Exit (74, __state); }
    public static void P75 (out int __state) { __state = ModTimer.Enter (); }
    public static void F75 (int __state) { ModTimer.Exit (75, __state); }
    public static void P76 (out int __state) { __state = ModTimer.Enter (); }
    public static void F76 (int __state) { ModTimer.Exit (76, __state); }
    public static void P77 (out int __state) { __state = ModTimer.Enter (); }
    public static void F77 (int __state) { ModTimer.Exit (77, __state); }
    public static void P78 (out int __state) { __state = ModTimer.Enter (); }
    public static void F78 (int __state) { ModTimer.Exit (78, __state); }
    public static void P79 (out int __state) { __state = ModTimer.Enter (); }
    public static void F79 (int __state) { ModTimer.Exit (79, __state); }
    public static void P80 (out int __state) { __state = ModTimer.Enter (); }
    public static void F80 (int __state) { ModTimer.Exit (80, __state); }
    public static void P81 (out int __state) { __state = ModTimer.Enter (); }
    public static void F81 (int __state) { ModTimer.Exit (81, __state); }
    public static void P82 (out int __state) { __state = ModTimer.Enter (); }
    public static void F82 (int __state) { ModTimer.Exit (82, __state); }
    public static void P83 (out int __state) { __state = ModTimer.Enter (); }
    public static void F83 (int __state) { ModTimer.Exit (83, __state); }
    public static void P84 (out int __state) { __state = ModTimer.Enter (); }
    public static void F84 (int __state) { ModTimer.Exit (84, __state); }
    public static void P85 (out int __state) { __state = ModTimer.Enter (); }
    public static void F85 (int __state) { ModTimer.Exit (85, __state); }
    public static void P86 (out int __state) { __state = ModTimer.Enter (); }
    public static void F86 (int __state) { ModTimer.Exit (86, __state); }
    public static void P87 (out int __state) { __state = ModTimer.Enter (); }
    public static void F87 (int __state) { ModTimer.Exit (87, __state); }
    public static void P88 (out int __state) { __state = ModTimer.Enter (); }
    public static void F88 (int __state) { ModTimer.Exit (88, __state); }
    public static void P89 (out int __state) { __state = ModTimer.Enter (); }
    public static void F89 (int __state) { ModTimer.Exit (89, __state); }
    public static void P90 (out int __state) { __state = ModTimer.Enter (); }
    public static void F90 (int __state) { ModTimer.Exit (90, __state); }
    public static void P91 (out int __state) { __state = ModTimer.Enter (); }
    public static void F91 (int __state) { ModTimer.Exit (91, __state); }
    public static void P92 (out int __state) { __state = ModTimer.Enter (); }
    public static void F92 (int __state) { ModTimer.Exit (92, __state); }
    public static void P93 (out int __state) { __state = ModTimer.Enter (); }
    public static void F93 (int __state) { ModTimer.Exit (93, __state); }
    public static void P94 (out int __state) { __state = ModTimer.Enter (); }
    public static void F94 (int __state) { ModTimer.Exit (94, __state); }
    public static void P95 (out int __state) { __state = ModTimer.Enter (); }
    public static void F95 (int __state) { ModTimer.Exit (95, __state); }
    public static void P96 (out int __state) { __state = ModTimer.Enter (); }
    public static void F96 (int __state) { ModTimer.Exit (96, __state); }
    public static void P97 (out int __state) { __state = ModTimer.Enter (); }
    public static void F97 (int __state) { ModTimer.Exit (97, __state); }
    public static void P98 (out int __state) { __state = ModTimer.Enter (); }
    public static void F98 (int __state) { ModTimer.Exit (98, __state); }
    public static void P99 (out int __state) { __state = ModTimer.Enter (); }
    public static void F99 (int __state) { ModTimer.Exit (99, __state); }
    public static void P100 (out int __state) { __state = ModTimer.Enter (); }
    public static void F100 (int __state) { ModTimer.Exit (100, __state); }
    public static void P101 (out int __state) { __state = ModTimer.Enter (); }
    public static void F101 (int __state) { ModTimer.Exit (101, __state); }
    public static void P102 (out int __state) { __state = ModTimer.Enter (); }
    public static void F102 (int __state) { ModTimer.Exit (102, __state); }
    public static void P103 (out int __state) { __state = ModTimer.Enter (); }
    public static void F103 (int __state) { ModTimer.Exit (103, __state); }
    public static void P104 (out int __state) { __state = ModTimer.Enter (); }
    public static void F104 (int __state) { ModTimer.Exit (104, __state); }
    public static void P105 (out int __state) { __state = ModTimer.Enter (); }
    public static void F105 (int __state) { ModTimer.Exit (105, __state); }
    public static void P106 (out int __state) { __state = ModTimer.Enter (); }
    public static void F106 (int __state) { ModTimer.Exit (106, __state); }
    public static void P107 (out int __state) { __state = ModTimer.Enter (); }
    public static void F107 (int __state) { ModTimer.Exit (107, __state); }
    public static void P108 (out int __state) { __state = ModTimer.Enter (); }
    public static void F108 (int __state) { ModTimer.Exit (108, __state); }
    public static void P109 (out int __state) { __state = ModTimer.Enter (); }
    public static void F109 (int __state) { ModTimer.Exit (109, __state); }
    public static void P110 (out int __state) { __state = ModTimer.Enter (); }
    public static void F110 (int __state) { ModTimer.Exit (110, __state); }
    public static void P111 (out int __state) { __state = ModTimer.Enter (); }
    public static void F111 (int __state) { ModTimer.Exit (111, __state); }
    public static void P112 (out int __state) { __state = ModTimer.Enter (); }
    public static void F112 (int __state) { ModTimer.Exit (112, __state); }
    public static void P113 (out int __state) { __state = ModTimer.Enter (); }
    public static void F113 (int __state) { ModTimer.Exit (113, __state); }
    public static void P114 (out int __state) { __state = ModTimer.Enter (); }
    public static void F114 (int __state) { ModTimer.Exit (114, __state); }
    public static void P115 (out int __state) { __state = ModTimer.Enter (); }
    public static void F115 (int __state) { ModTimer.Exit (115, __state); }
    public static void P116 (out int __state) { __state = ModTimer.Enter (); }
    public static void F116 (int __state) { ModTimer.Exit (116, __state); }
    public static void P117 (out int __state) { __state = ModTimer.Enter (); }
    public static void F117 (int __state) { ModTimer.Exit (117, __state); }
    public static void P118 (out int __state) { __state = ModTimer.Enter (); }
    public static void F118 (int __state) { ModTimer.Exit (118, __state); }
    public static void P119 (out int __state) { __state = ModTimer.Enter (); }
    public static void F119 (int __state) { ModTimer.Exit (119, __state); }
    public static void P120 (out int __state) { __state = ModTimer.Enter (); }
    public static void F120 (int __state) { ModTimer.Exit (120, __state); }
    public static void P121 (out int __state) { __state = ModTimer.Enter (); }
    public static void F121 (int __state) { ModTimer.Exit (121, __state); }
    public static void P122 (out int __state) { __state = ModTimer.Enter (); }
    public static void F122 (int __state) { ModTimer.Exit (122, __state); }
    public static void P123 (out int __state) { __state = ModTimer.Enter (); }
    public static void F123 (int __state) { ModTimer.Exit (123, __state); }
    public static void P124 (out int __state) { __state = ModTimer.Enter (); }
    public static void F124 (int __state) { ModTimer.Exit (124, __state); }
    public static void P125 (out int __state) { __state = ModTimer.Enter (); }
    public static void F125 (int __state) { ModTimer.Exit (125, __state); }
    public static void P126 (out int __state) { __state = ModTimer.Enter (); }
    public static void F126 (int __state) { ModTimer.Exit (126, __state); }
    public static void P127 (out int __state) { __state = ModTimer.Enter (); }
    public static void F127 (int __state) { ModTimer.Exit (127, __state); }
    /// <summary>
    /// P128 starts the second eighth of the range: with Count of 1024, slots 0 to 127 make the
    /// first eighth and 128 to 255 the second. The position in the file changes nothing about how
    /// it behaves.
    /// </summary>
    public static void P128 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F128 passes 128 to ModTimer.Exit. The value it takes is whatever the caller kept from the
    /// matching P128 call. Slots stores no copy of it, so that value is lost if the caller drops it
    /// between the two calls.
    /// </summary>
    public static void F128 (int __state) { ModTimer.Exit (128, __state); }
    public static void P129 (out int __state) { __state = ModTimer.Enter (); }
    public static void F129 (int __state) { ModTimer.Exit (129, __state); }
    public static void P130 (out int __state) { __state = ModTimer.Enter (); }
    public static void F130 (int __state) { ModTimer.Exit (130, __state); }
    public static void P131 (out int __state) { __state = ModTimer.Enter (); }
    public static void F131 (int __state) { ModTimer.Exit (131, __state); }
    public static void P132 (out int __state) { __state = ModTimer.Enter (); }
    public static void F132 (int __state) { ModTimer.Exit (132, __state); }
    public static void P133 (out int __state) { __state = ModTimer.Enter (); }
    public static void F133 (int __state) { ModTimer.Exit (133, __state); }
    public static void P134 (out int __state) { __state = ModTimer.Enter (); }
    public static void F134 (int __state) { ModTimer.Exit (134, __state); }
    public static void P135 (out int __state) { __state = ModTimer.Enter (); }
    public static void F135 (int __state) { ModTimer.Exit (135, __state); }
    public static void P136 (out int __state) { __state = ModTimer.Enter (); }
    public static void F136 (int __state) { ModTimer.Exit (136, __state); }
    public static void P137 (out int __state) { __state = ModTimer.Enter (); }
    public static void F137 (int __state) { ModTimer.Exit (137, __state); }
    public static void P138 (out int __state) { __state = ModTimer.Enter (); }
    public static void F138 (int __state) { ModTimer.Exit (138, __state); }
    public static void P139 (out int __state) { __state = ModTimer.Enter (); }
    public static void F139 (int __state) { ModTimer.Exit (139, __state); }
    public static void P140 (out int __state) { __state = ModTimer.Enter (); }
    public static void F140 (int __state) { ModTimer.Exit (140, __state); }
    public static void P141 (out int __state) { __state = ModTimer.Enter (); }
    public static void F141 (int __state) { ModTimer.Exit (141, __state); }
    public static void P142 (out int __state) { __state = ModTimer.Enter (); }
    public static void F142 (int __state) { ModTimer.Exit (142, __state); }
    public static void P143 (out int __state) { __state = ModTimer.Enter (); }
    public static void F143 (int __state) { ModTimer.Exit (143, __state); }
    public static void P144 (out int __state) { __state = ModTimer.Enter (); }
    public static void F144 (int __state) { ModTimer.Exit (144, __state); }
    public static void P145 (out int __state) { __state = ModTimer.Enter (); }
    public static void F145 (int __state) { ModTimer.Exit (145, __state); }
    public static void P146 (out int __state) { __state = ModTimer.Enter (); }
    public static void F146 (int __state) { ModTimer.Exit (146, __state); }
    public static void P147 (out int __state) { __state = ModTimer.Enter (); }
    public static void F147 (int __state) { ModTimer.Exit (147, __state); }
    public static void P148 (out int __state) { __state = ModTimer.Enter (); }
    public static void F148 (int __state) { ModTimer.Exit (148, __state); }
    public static void P149 (out int __state) { __state = ModTimer.Enter (); }
    public static void F149 (int __state) { ModTimer.Exit (149, __state); }
    public static void P150 (out int __state) { __state = ModTimer.Enter (); }
    public static void F150 (int __state) { ModTimer.Exit (150, __state); }
    public static void P151 (out int __state) { __state = ModTimer.Enter (); }
    public static void F151 (int __state) { ModTimer.Exit (151, __state); }
    public static void P152 (out int __state) { __state = ModTimer.Enter (); }
    public static void F152 (int __state) { ModTimer.Exit (152, __state); }
    public static void P153 (out int __state) { __state = ModTimer.Enter (); }
    public static void F153 (int __state) { ModTimer.Exit (153, __state); }
    public static void P154 (out int __state) { __state = ModTimer.Enter (); }
    public static void F154 (int __state) { ModTimer.Exit (154, __state); }
    public static void P155 (out int __state) { __state = ModTimer.Enter (); }
    public static void F155 (int __state) { ModTimer.Exit (155, __state); }
    public static void P156 (out int __state) { __state = ModTimer.Enter (); }
    public static void F156 (int __state) { ModTimer.Exit (156, __state); }
    public static void P157 (out int __state) { __state = ModTimer.Enter (); }
    public static void F157 (int __state) { ModTimer.Exit (157, __state); }
    public static void P158 (out int __state) { __state = ModTimer.Enter (); }
    public static void F158 (int __state) { ModTimer.Exit (158, __state); }
    public static void P159 (out int __state) { __state = ModTimer.Enter (); }
    public static void F159 (int __state) { ModTimer.Exit (159, __state); }
    public static void P160 (out int __state) { __state = ModTimer.Enter (); }
    public static void F160 (int __state) { ModTimer.Exit (160, __state); }
    public static void P161 (out int __state) { __state = ModTimer.Enter (); }
    public static void F161 (int __state) { ModTimer.Exit (161, __state); }
    public static void P162 (out int __state) { __state = ModTimer.Enter (); }
    public static void F162 (int __state) { ModTimer.Exit (162, __state); }
    public static void P163 (out int __state) { __state = ModTimer.Enter (); }
    public static void F163 (int __state) { ModTimer.Exit (163, __state); }
    public static void P164 (out int __state) { __state = ModTimer.Enter (); }
    public static void F164 (int __state) { ModTimer.Exit (164, __state); }
    public static void P165 (out int __state) { __state = ModTimer.Enter (); }
    public static void F165 (int __state) { ModTimer.Exit (165, __state); }
    public static void P166 (out int __state) { __state = ModTimer.Enter (); }
    public static void F166 (int __state) { ModTimer.Exit (166, __state); }
    public static void P167 (out int __state) { __state = ModTimer.Enter (); }
    public static void F167 (int __state) { ModTimer.Exit (167, __state); }
    public static void P168 (out int __state) { __state = ModTimer.Enter (); }
    public static void F168 (int __state) { ModTimer.Exit (168, __state); }
    public static void P169 (out int __state) { __state = ModTimer.Enter (); }
    public static void F169 (int __state) { ModTimer.Exit (169, __state); }
    public static void P170 (out int __state) { __state = ModTimer.Enter (); }
    public static void F170 (int __state) { ModTimer.Exit (170, __state); }
    public static void P171 (out int __state) { __state = ModTimer.Enter (); }
    public static void F171 (int __state) { ModTimer.Exit (171, __state); }
    public static void P172 (out int __state) { __state = ModTimer.Enter (); }
    public static void F172 (int __state) { ModTimer.Exit (172, __state); }
    public static void P173 (out int __state) { __state = ModTimer.Enter (); }
    public static void F173 (int __state) { ModTimer.Exit (173, __state); }
    public static void P174 (out int __state) { __state = ModTimer.Enter (); }
    public static void F174 (int __state) { ModTimer.Exit (174, __state); }
    public static void P175 (out int __state) { __state = ModTimer.Enter (); }
    public static void F175 (int __state) { ModTimer.Exit (175, __state); }
    public static void P176 (out int __state) { __state = ModTimer.Enter (); }
    public static void F176 (int __state) { ModTimer.Exit (176, __state); }
    public static void P177 (out int __state) { __state = ModTimer.Enter (); }
    public static void F177 (int __state) { ModTimer.Exit (177, __state); }
    public static void P178 (out int __state) { __state = ModTimer.Enter (); }
    public static void F178 (int __state) { ModTimer.Exit (178, __state); }
    public static void P179 (out int __state) { __state = ModTimer.Enter (); }
    public static void F179 (int __state) { ModTimer.Exit (179, __state); }
    public static void P180 (out int __state) { __state = ModTimer.Enter (); }
    public static void F180 (int __state) { ModTimer.Exit (180, __state); }
    public static void P181 (out int __state) { __state = ModTimer.Enter (); }
    public static void F181 (int __state) { ModTimer.Exit (181, __state); }
    public static void P182 (out int __state) { __state = ModTimer.Enter (); }
    public static void F182 (int __state) { ModTimer.Exit (182, __state); }
    public static void P183 (out int __state) { __state = ModTimer.Enter (); }
    public static void F183 (int __state) { ModTimer.Exit (183, __state); }
    public static void P184 (out int __state) { __state = ModTimer.Enter (); }
    public static void F184 (int __state) { ModTimer.Exit (184, __state); }
    public static void P185 (out int __state) { __state = ModTimer.Enter (); }
    public static void F185 (int __state) { ModTimer.Exit (185, __state); }
    public static void P186 (out int __state) { __state = ModTimer.Enter (); }
    public static void F186 (int __state) { ModTimer.Exit (186, __state); }
    public static void P187 (out int __state) { __state = ModTimer.Enter (); }
    public static void F187 (int __state) { ModTimer.Exit (187, __state); }
    public static void P188 (out int __state) { __state = ModTimer.Enter (); }
    public static void F188 (int __state) { ModTimer.Exit (188, __state); }
    public static void P189 (out int __state) { __state = ModTimer.Enter (); }
    public static void F189 (int __state) { ModTimer.Exit (189, __state); }
    public static void P190 (out int __state) { __state = ModTimer.Enter (); }
    public static void F190 (int __state) { ModTimer.Exit (190, __state); }
    public static void P191 (out int __state) { __state = ModTimer.Enter (); }
    public static void F191 (int __state) { ModTimer.Exit (191, __state); }
    public static void P192 (out int __state) { __state = ModTimer.Enter (); }
    public static void F192 (int __state) { ModTimer.Exit (192, __state); }
    public static void P193 (out int __state) { __state = ModTimer.Enter (); }
    public static void F193 (int __state) { ModTimer.Exit (193, __state); }
    public static void P194 (out int __state) { __state = ModTimer.Enter (); }
    public static void F194 (int __state) { ModTimer.Exit (194, __state); }
    public static void P195 (out int __state) { __state = ModTimer.Enter (); }
    public static void F195 (int __state) { ModTimer.Exit (195, __state); }
    public static void P196 (out int __state) { __state = ModTimer.Enter (); }
    public static void F196 (int __state) { ModTimer.Exit (196, __state); }
    public static void P197 (out int __state) { __state = ModTimer.Enter (); }
    public static void F197 (int __state) { ModTimer.Exit (197, __state); }
    public static void P198 (out int __state) { __state = ModTimer.Enter (); }
    public static void F198 (int __state) { ModTimer.Exit (198, __state); }
    public static void P199 (out int __state) { __state = ModTimer.Enter (); }
    public static void F199 (int __state) { ModTimer.Exit (199, __state); }
    public static void P200 (out int __state) { __state = ModTimer.Enter (); }
    public static void F200 (int __state) { ModTimer.Exit (200, __state); }
    public static void P201 (out int __state) { __state = ModTimer.Enter (); }
    public static void F201 (int __state) { ModTimer.Exit (201, __state); }
    public static void P202 (out int __state) { __state = ModTimer.Enter (); }
    public static void F202 (int __state) { ModTimer.Exit (202, __state); }
    public static void P203 (out int __state) { __state = ModTimer.Enter (); }
    public static void F203 (int __state) { ModTimer.Exit (203, __state); }
    public static void P204 (out int __state) { __state = ModTimer.Enter (); }
    public static void F204 (int __state) { ModTimer.Exit (204, __state); }
    public static void P205 (out int __state) { __state = ModTimer.Enter (); }
    public static void F205 (int __state) { ModTimer.Exit (205, __state); }
    public static void P206 (out int __state) { __state = ModTimer.Enter (); }
    public static void F206 (int __state) { ModTimer.Exit (206, __state); }
    public static void P207 (out int __state) { __state = ModTimer.Enter (); }
    public static void F207 (int __state) { ModTimer.Exit (207, __state); }
    public static void P208 (out int __state) { __state = ModTimer.Enter (); }
    public static void F208 (int __state) { ModTimer.Exit (208, __state); }
    public static void P209 (out int __state) { __state = ModTimer.Enter (); }
    public static void F209 (int __state) { ModTimer.Exit (209, __state); }
    public static void P210 (out int __state) { __state = ModTimer.Enter (); }
    public static void F210 (int __state) { ModTimer.Exit (210, __state); }
    public static void P211 (out int __state) { __state = ModTimer.Enter (); }
    public static void F211 (int __state) { ModTimer.Exit (211, __state); }
    public static void P212 (out int __state) { __state = ModTimer.Enter (); }
    public static void F212 (int __state) { ModTimer.Exit (212, __state); }
    public static void P213 (out int __state) { __state = ModTimer.Enter (); }
    public static void F213 (int __state) { ModTimer.Exit (213, __state); }
    public static void P214 (out int __state) { __state = ModTimer.Enter (); }
    public static void F214 (int __state) { ModTimer.Exit (214, __state); }
    public static void P215 (out int __state) { __state = ModTimer.Enter (); }
    public static void F215 (int __state) { ModTimer.Exit (215, __state); }
    public static void P216 (out int __state) { __state = ModTimer.Enter (); }
    public static void F216 (int __state) { ModTimer.Exit (216, __state); }
    public static void P217 (out int __state) { __state = ModTimer.Enter (); }
    public static void F217 (int __state) { ModTimer.Exit (217, __state); }
    public static void P218 (out int __state) { __state = ModTimer.Enter (); }
    public static void F218 (int __state) { ModTimer.Exit (218, __state); }
    public static void P219 (out int __state) { __state = ModTimer.Enter (); }
    public static void F219 (int __state) { ModTimer.Exit (219, __state); }
    public static void P220 (out int __state) { __state = ModTimer.Enter (); }
    public static void F220 (int __state) { ModTimer.Exit (220, __state); }
    public static void P221 (out int __state) { __state = ModTimer.Enter (); }
    public static void F221 (int __state) { ModTimer.Exit (221, __state); }
    public static void P222 (out int __state) { __state = ModTimer.Enter (); }
    public static void F222 (int __state) { ModTimer.Exit (222, __state); }
    public static void P223 (out int __state) { __state = ModTimer.Enter (); }
    public static void F223 (int __state) { ModTimer.Exit (223, __state); }
    public static void P224 (out int __state) { __state = ModTimer.Enter (); }
    public static void F224 (int __state) { ModTimer.Exit (224, __state); }
    public static void P225 (out int __state) { __state = ModTimer.Enter (); }
    public static void F225 (int __state) { ModTimer.Exit (225, __state); }
    public static void P226 (out int __state) { __state = ModTimer.Enter (); }
    public static void F226 (int __state) { ModTimer.Exit (226, __state); }
    public static void P227 (out int __state) { __state = ModTimer.Enter (); }
    public static void F227 (int __state) { ModTimer.Exit (227, __state); }
    public static void P228 (out int __state) { __state = ModTimer.Enter (); }
    public static void F228 (int __state) { ModTimer.Exit (228, __state); }
    public static void P229 (out int __state) { __state = ModTimer.Enter (); }
    public static void F229 (int __state) { ModTimer.Exit (229, __state); }
    public static void P230 (out int __state) { __state = ModTimer.Enter (); }
    public static void F230 (int __state) { ModTimer.Exit (230, __state); }
    public static void P231 (out int __state) { __state = ModTimer.Enter (); }
    public static void F231 (int __state) { ModTimer.Exit (231, __state); }
    public static void P232 (out int __state) { __state = ModTimer.Enter (); }
    public static void F232 (int __state) { ModTimer.Exit (232, __state); }
    public static void P233 (out int __state) { __state = ModTimer.Enter (); }
    public static void F233 (int __state) { ModTimer.Exit (233, __state); }
    public static void P234 (out int __state) { __state = ModTimer.Enter (); }
    public static void F234 (int __state) { ModTimer.Exit (234, __state); }
    public static void P235 (out int __state) { __state = ModTimer.Enter (); }
    public static void F235 (int __state) { ModTimer.Exit (235, __state); }
    public static void P236 (out int __state) { __state = ModTimer.Enter (); }
    public static void F236 (int __state) { ModTimer.Exit (236, __state); }
    public static void P237 (out int __state) { __state = ModTimer.Enter (); }
    public static void F237 (int __state) { ModTimer.Exit (237, __state); }
    public static void P238 (out int __state) { __state = ModTimer.Enter (); }
    public static void F238 (int __state) { ModTimer.Exit (238, __state); }
    public static void P239 (out int __state) { __state = ModTimer.Enter (); }
    public static void F239 (int __state) { ModTimer.Exit (239, __state); }
    public static void P240 (out int __state) { __state = ModTimer.Enter (); }
    public static void F240 (int __state) { ModTimer.Exit (240, __state); }
    public static void P241 (out int __state) { __state = ModTimer.Enter (); }
    public static void F241 (int __state) { ModTimer.Exit (241, __state); }
    public static void P242 (out int __state) { __state = ModTimer.Enter (); }
    public static void F242 (int __state) { ModTimer.Exit (242, __state); }
    public static void P243 (out int __state) { __state = ModTimer.Enter (); }
    public static void F243 (int __state) { ModTimer.Exit (243, __state); }
    public static void P244 (out int __state) { __state = ModTimer.Enter (); }
    public static void F244 (int __state) { ModTimer.Exit (244, __state); }
    public static void P245 (out int __state) { __state = ModTimer.Enter (); }
    public static void F245 (int __state) { ModTimer.Exit (245, __state); }
    public static void P246 (out int __state) { __state = ModTimer.Enter (); }
    public static void F246 (int __state) { ModTimer.Exit (246, __state); }
    public static void P247 (out int __state) { __state = ModTimer.Enter (); }
    public static void F247 (int __state) { ModTimer.Exit (247, __state); }
    public static void P248 (out int __state) { __state = ModTimer.Enter (); }
    public static void F248 (int __state) { ModTimer.Exit (248, __state); }
    public static void P249 (out int __state) { __state = ModTimer.Enter (); }
    public static void F249 (int __state) { ModTimer.Exit (249, __state); }
    public static void P250 (out int __state) { __state = ModTimer.Enter (); }
    public static void F250 (int __state) { ModTimer.Exit (250, __state); }
    public static void P251 (out int __state) { __state = ModTimer.Enter (); }
    public static void F251 (int __state) { ModTimer.Exit (251, __state); }
    public static void P252 (out int __state) { __state = ModTimer.Enter (); }
    public static void F252 (int __state) { ModTimer.Exit (252, __state); }
    public static void P253 (out int __state) { __state = ModTimer.Enter (); }
    public static void F253 (int __state) { ModTimer.Exit (253, __state); }
    public static void P254 (out int __state) { __state = ModTimer.Enter (); }
    public static void F254 (int __state) { ModTimer.Exit (254, __state); }
    /// <summary>
    /// P255 is the last slot whose number fits in a single unsigned byte (0 to 255). The slot
    /// numbers here are plain ints, though, so nothing in this class treats 255 differently from
    /// any other index.
    /// </summary>
    public static void P255 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F255 passes 255. The argument is an int literal, so higher slots such as 256 and above pass
    /// on the same way without any narrowing.
    /// </summary>
    public static void F255 (int __state) { ModTimer.Exit (255, __state); }
    /// <summary>
    /// P256 opens the second quarter of the range, 256 to 511 out of 1024 slots. Its body is the
    /// same Enter call as every other P method, so the choice of slot is still made only by the
    /// caller picking this name.
    /// </summary>
    public static void P256 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F256 passes 256 with the kept value. The slot number reaches Exit unchanged from the
    /// literal; nothing here adds an offset or wraps it to a smaller range.
    /// </summary>
    public static void F256 (int __state) { ModTimer.Exit (256, __state); }
    public static void P257 (out int __state) { __state = ModTimer.Enter (); }
    public static void F257 (int __state) { ModTimer.Exit (257, __state); }
    public static void P258 (out int __state) { __state = ModTimer.Enter (); }
    public static void F258 (int __state) { ModTimer.Exit (258, __state); }
    public static void P259 (out int __state) { __state = ModTimer.Enter (); }
    public static void F259 (int __state) { ModTimer.Exit (259, __state); }
    public static void P260 (out int __state) { __state = ModTimer.Enter (); }
    public static void F260 (int __state) { ModTimer.Exit (260, __state); }
    public static void P261 (out int __state) { __state = ModTimer.Enter (); }
    public static void F261 (int __state) { ModTimer.Exit (261, __state); }
    public static void P262 (out int __state) { __state = ModTimer.Enter (); }
    public static void F262 (int __state) { ModTimer.Exit (262, __state); }
    public static void P263 (out int __state) { __state = ModTimer.Enter (); }
    public static void F263 (int __state) { ModTimer.Exit (263, __state); }
    public static void P264 (out int __state) { __state = ModTimer.Enter (); }
    public static void F264 (int __state) { ModTimer.Exit (264, __state); }
    public static void P265 (out int __state) { __state = ModTimer.Enter (); }
    public static void F265 (int __state) { ModTimer.Exit (265, __state); }
    public static void P266 (out int __state) { __state = ModTimer.Enter (); }
    public static void F266 (int __state) { ModTimer.Exit (266, __state); }
    public static void P267 (out int __state) { __state = ModTimer.Enter (); }
    public static void F267 (int __state) { ModTimer.Exit (267, __state); }
    public static void P268 (out int __state) { __state = ModTimer.Enter (); }
    public static void F268 (int __state) { ModTimer.Exit (268, __state); }
    public static void P269 (out int __state) { __state = ModTimer.Enter (); }
    public static void F269 (int __state) { ModTimer.Exit (269, __state); }
    public static void P270 (out int __state) { __state = ModTimer.Enter (); }
    public static void F270 (int __state) { ModTimer.Exit (270, __state); }
    public static void P271 (out int __state) { __state = ModTimer.Enter (); }
    public static void F271 (int __state) { ModTimer.Exit (271, __state); }
    public static void P272 (out int __state) { __state = ModTimer.Enter (); }
    public static void F272 (int __state) { ModTimer.Exit (272, __state); }
    public static void P273 (out int __state) { __state = ModTimer.Enter (); }
    public static void F273 (int __state) { ModTimer.Exit (273, __state); }
    public static void P274 (out int __state) { __state = ModTimer.Enter (); }
    public static void F274 (int __state) { ModTimer.Exit (274, __state); }
    public static void P275 (out int __state) { __state = ModTimer.Enter (); }
    public static void F275 (int __state) { ModTimer.Exit (275, __state); }
    public static void P276 (out int __state) { __state = ModTimer.Enter (); }
    public static void F276 (int __state) { ModTimer.Exit (276, __state); }
    public static void P277 (out int __state) { __state = ModTimer.Enter (); }
    public static void F277 (int __state) { ModTimer.Exit (277, __state); }
    public static void P278 (out int __state) { __state = ModTimer.Enter (); }
    public static void F278 (int __state) { ModTimer.Exit (278, __state); }
    public static void P279 (out int __state) { __state = ModTimer.Enter (); }
    public static void F279 (int __state) { ModTimer.Exit (279, __state); }
    public static void P280 (out int __state) { __state = ModTimer.Enter (); }
    public static void F280 (int __state) { ModTimer.Exit (280, __state); }
    public static void P281 (out int __state) { __state = ModTimer.Enter (); }
    public static void F281 (int __state) { ModTimer.Exit (281, __state); }
    public static void P282 (out int __state) { __state = ModTimer.Enter (); }
    public static void F282 (int __state) { ModTimer.Exit (282, __state); }
    public static void P283 (out int __state) { __state = ModTimer.Enter (); }
    public static void F283 (int __state) { ModTimer.Exit (283, __state); }
    public static void P284 (out int __state) { __state = ModTimer.Enter (); }
    public static void F284 (int __state) { ModTimer.Exit (284, __state); }
    public static void P285 (out int __state) { __state = ModTimer.Enter (); }
    public static void F285 (int __state) { ModTimer.Exit (285, __state); }
    public static void P286 (out int __state) { __state = ModTimer.Enter (); }
    public static void F286 (int __state) { ModTimer.Exit (286, __state); }
    public static void P287 (out int __state) { __state = ModTimer.Enter (); }
    public static void F287 (int __state) { ModTimer.Exit (287, __state); }
    public static void P288 (out int __state) { __state = ModTimer.Enter (); }
    public static void F288 (int __state) { ModTimer.Exit (288, __state); }
    public static void P289 (out int __state) { __state = ModTimer.Enter (); }
    public static void F289 (int __state) { ModTimer.Exit (289, __state); }
    public static void P290 (out int __state) { __state = ModTimer.Enter (); }
    public static void F290 (int __state) { ModTimer.Exit (290, __state); }
    public static void P291 (out int __state) { __state = ModTimer.Enter (); }
    public static void F291 (int __state) { ModTimer.Exit (291, __state); }
    public static void P292 (out int __state) { __state = ModTimer.Enter (); }
    public static void F292 (int __state) { ModTimer.Exit (292, __state); }
    public static void P293 (out int __state) { __state = ModTimer.Enter (); }
    public static void F293 (int __state) { ModTimer.Exit (293, __state); }
    public static void P294 (out int __state) { __state = ModTimer.Enter (); }
    public static void F294 (int __state) { ModTimer.Exit (294, __state); }
    public static void P295 (out int __state) { __state = ModTimer.Enter (); }
    public static void F295 (int __state) { ModTimer.Exit (295, __state); }
    public static void P296 (out int __state) { __state = ModTimer.Enter (); }
    public static void F296 (int __state) { ModTimer.Exit (296, __state); }
    public static void P297 (out int __state) { __state = ModTimer.Enter (); }
    public static void F297 (int __state) { ModTimer.Exit (297, __state); }
    public static void P298 (out int __state) { __state = ModTimer.Enter (); }
    public static void F298 (int __state) { ModTimer.Exit (298, __state); }
    public static void P299 (out int __state) { __state = ModTimer.Enter (); }
    public static void F299 (int __state) { ModTimer.Exit (299, __state); }
    public static void P300 (out int __state) { __state = ModTimer.Enter (); }
    public static void F300 (int __state) { ModTimer.Exit (300, __state); }
    public static void P301 (out int __state) { __state = ModTimer.Enter (); }
    public static void F301 (int __state) { ModTimer.Exit (301, __state); }
    public static void P302 (out int __state) { __state = ModTimer.Enter (); }
    public static void F302 (int __state) { ModTimer.Exit (302, __state); }
    public static void P303 (out int __state) { __state = ModTimer.Enter (); }
    public static void F303 (int __state) { ModTimer.Exit (303, __state); }
    public static void P304 (out int __state) { __state = ModTimer.Enter (); }
    public static void F304 (int __state) { ModTimer.Exit (304, __state); }
    public static void P305 (out int __state) { __state = ModTimer.Enter (); }
    public static void F305 (int __state) { ModTimer.Exit (305, __state); }
    public static void P306 (out int __state) { __state = ModTimer.Enter (); }
    public static void F306 (int __state) { ModTimer.Exit (306, __state); }
    public static void P307 (out int __state) { __state = ModTimer.Enter (); }
    public static void F307 (int __state) { ModTimer.Exit (307, __state); }
    public static void P308 (out int __state) { __state = ModTimer.Enter (); }
    public static void F308 (int __state) { ModTimer.Exit (308, __state); }
    public static void P309 (out int __state) { __state = ModTimer.Enter (); }
    public static void F309 (int __state) { ModTimer.Exit (309, __state); }
    public static void P310 (out int __state) { __state = ModTimer.Enter (); }
    public static void F310 (int __state) { ModTimer.Exit (310, __state); }
    public static void P311 (out int __state) { __state = ModTimer.Enter (); }
    public static void F311 (int __state) { ModTimer.Exit (311, __state); }
    public static void P312 (out int __state) { __state = ModTimer.Enter (); }
    public static void F312 (int __state) { ModTimer.Exit (312, __state); }
    public static void P313 (out int __state) { __state = ModTimer.Enter (); }
    public static void F313 (int __state) { ModTimer.Exit (313, __state); }
    public static void P314 (out int __state) { __state = ModTimer.Enter (); }
    public static void F314 (int __state) { ModTimer.Exit (314, __state); }
    public static void P315 (out int __state) { __state = ModTimer.Enter (); }
    public static void F315 (int __state) { ModTimer.Exit (315, __state); }
    public static void P316 (out int __state) { __state = ModTimer.Enter (); }
    public static void F316 (int __state) { ModTimer.Exit (316, __state); }
    public static void P317 (out int __state) { __state = ModTimer.Enter (); }
    public static void F317 (int __state) { ModTimer.Exit (317, __state); }
    public static void P318 (out int __state) { __state = ModTimer.Enter (); }
    public static void F318 (int __state) { ModTimer.Exit (318, __state); }
    public static void P319 (out int __state) { __state = ModTimer.Enter (); }
    public static void F319 (int __state) { ModTimer.Exit (319, __state); }
    public static void P320 (out int __state) { __state = ModTimer.Enter (); }
    public static void F320 (int __state) { ModTimer.Exit (320, __state); }
    public static void P321 (out int __state) { __state = ModTimer.Enter (); }
    public static void F321 (int __state) { ModTimer.Exit (321, __state); }
    public static void P322 (out int __state) { __state = ModTimer.Enter (); }
    public static void F322 (int __state) { ModTimer.Exit (322, __state); }
    public static void P323 (out int __state) { __state = ModTimer.Enter (); }
    public static void F323 (int __state) { ModTimer.Exit (323, __state); }
    public static void P324 (out int __state) { __state = ModTimer.Enter (); }
    public static void F324 (int __state) { ModTimer.Exit (324, __state); }
    public static void P325 (out int __state) { __state = ModTimer.Enter (); }
    public static void F325 (int __state) { ModTimer.Exit (325, __state); }
    public static void P326 (out int __state) { __state = ModTimer.Enter (); }
    public static void F326 (int __state) { ModTimer.Exit (326, __state); }
    public static void P327 (out int __state) { __state = ModTimer.Enter (); }
    public static void F327 (int __state) { ModTimer.Exit (327, __state); }
    public static void P328 (out int __state) { __state = ModTimer.Enter (); }
    public static void F328 (int __state) { ModTimer.Exit (328, __state); }
    public static void P329 (out int __state) { __state = ModTimer.Enter (); }
    public static void F329 (int __state) { ModTimer.Exit (329, __state); }
    public static void P330 (out int __state) { __state = ModTimer.Enter (); }
    public static void F330 (int __state) { ModTimer.Exit (330, __state); }
    public static void P331 (out int __state) { __state = ModTimer.Enter (); }
    public static void F331 (int __state) { ModTimer.Exit (331, __state); }
    public static void P332 (out int __state) { __state = ModTimer.Enter (); }
    public static void F332 (int __state) { ModTimer.Exit (332, __state); }
    public static void P333 (out int __state) { __state = ModTimer.Enter (); }
    public static void F333 (int __state) { ModTimer.Exit (333, __state); }
    public static void P334 (out int __state) { __state = ModTimer.Enter (); }
    public static void F334 (int __state) { ModTimer.Exit (334, __state); }
    public static void P335 (out int __state) { __state = ModTimer.Enter (); }
    public static void F335 (int __state) { ModTimer.Exit (335, __state); }
    public static void P336 (out int __state) { __state = ModTimer.Enter (); }
    public static void F336 (int __state) { ModTimer.Exit (336, __state); }
    public static void P337 (out int __state) { __state = ModTimer.Enter (); }
    public static void F337 (int __state) { ModTimer.Exit (337, __state); }
    public static void P338 (out int __state) { __state = ModTimer.Enter (); }
    public static void F338 (int __state) { ModTimer.Exit (338, __state); }
    public static void P339 (out int __state) { __state = ModTimer.Enter (); }
    public static void F339 (int __state) { ModTimer.Exit (339, __state); }
    public static void P340 (out int __state) { __state = ModTimer.Enter (); }
    public static void F340 (int __state) { ModTimer.Exit (340, __state); }
    public static void P341 (out int __state) { __state = ModTimer.Enter (); }
    public static void F341 (int __state) { ModTimer.Exit (341, __state); }
    public static void P342 (out int __state) { __state = ModTimer.Enter (); }
    public static void F342 (int __state) { ModTimer.Exit (342, __state); }
    public static void P343 (out int __state) { __state = ModTimer.Enter (); }
    public static void F343 (int __state) { ModTimer.Exit (343, __state); }
    public static void P344 (out int __state) { __state = ModTimer.Enter (); }
    public static void F344 (int __state) { ModTimer.Exit (344, __state); }
    public static void P345 (out int __state) { __state = ModTimer.Enter (); }
    public static void F345 (int __state) { ModTimer.Exit (345, __state); }
    public static void P346 (out int __state) { __state = ModTimer.Enter (); }
    public static void F346 (int __state) { ModTimer.Exit (346, __state); }
    public static void P347 (out int __state) { __state = ModTimer.Enter (); }
    public static void F347 (int __state) { ModTimer.Exit (347, __state); }
    public static void P348 (out int __state) { __state = ModTimer.Enter (); }
    public static void F348 (int __state) { ModTimer.Exit (348, __state); }
    public static void P349 (out int __state) { __state = ModTimer.Enter (); }
    public static void F349 (int __state) { ModTimer.Exit (349, __state); }
    public static void P350 (out int __state) { __state = ModTimer.Enter (); }
    public static void F350 (int __state) { ModTimer.Exit (350, __state); }
    public static void P351 (out int __state) { __state = ModTimer.Enter (); }
    public static void F351 (int __state) { ModTimer.Exit (351, __state); }
    public static void P352 (out int __state) { __state = ModTimer.Enter (); }
    public static void F352 (int __state) { ModTimer.Exit (352, __state); }
    public static void P353 (out int __state) { __state = ModTimer.Enter (); }
    public static void F353 (int __state) { ModTimer.Exit (353, __state); }
    public static void P354 (out int __state) { __state = ModTimer.Enter (); }
    public static void F354 (int __state) { ModTimer.Exit (354, __state); }
    public static void P355 (out int __state) { __state = ModTimer.Enter (); }
    public static void F355 (int __state) { ModTimer.Exit (355, __state); }
    public static void P356 (out int __state) { __state = ModTimer.Enter (); }
    public static void F356 (int __state) { ModTimer.Exit (356, __state); }
    public static void P357 (out int __state) { __state = ModTimer.Enter (); }
    public static void F357 (int __state) { ModTimer.Exit (357, __state); }
    public static void P358 (out int __state) { __state = ModTimer.Enter (); }
    public static void F358 (int __state) { ModTimer.Exit (358, __state); }
    public static void P359 (out int __state) { __state = ModTimer.Enter (); }
    public static void F359 (int __state) { ModTimer.Exit (359, __state); }
    public static void P360 (out int __state) { __state = ModTimer.Enter (); }
    public static void F360 (int __state) { ModTimer.Exit (360, __state); }
    public static void P361 (out int __state) { __state = ModTimer.Enter (); }
    public static void F361 (int __state) { ModTimer.Exit (361, __state); }
    public static void P362 (out int __state) { __state = ModTimer.Enter (); }
    public static void F362 (int __state) { ModTimer.Exit (362, __state); }
    public static void P363 (out int __state) { __state = ModTimer.Enter (); }
    public static void F363 (int __state) { ModTimer.Exit (363, __state); }
    public static void P364 (out int __state) { __state = ModTimer.Enter (); }
    public static void F364 (int __state) { ModTimer.Exit (364, __state); }
    public static void P365 (out int __state) { __state = ModTimer.Enter (); }
    public static void F365 (int __state) { ModTimer.Exit (365, __state); }
    public static void P366 (out int __state) { __state = ModTimer.Enter (); }
    public static void F366 (int __state) { ModTimer.Exit (366, __state); }
    public static void P367 (out int __state) { __state = ModTimer.Enter (); }
    public static void F367 (int __state) { ModTimer.Exit (367, __state); }
    public static void P368 (out int __state) { __state = ModTimer.Enter (); }
    public static void F368 (int __state) { ModTimer.Exit (368, __state); }
    public static void P369 (out int __state) { __state = ModTimer.Enter (); }
    public static void F369 (int __state) { ModTimer.Exit (369, __state); }
    public static void P370 (out int __state) { __state = ModTimer.Enter (); }
    public static void F370 (int __state) { ModTimer.Exit (370, __state); }
    public static void P371 (out int __state) { __state = ModTimer.Enter (); }
    public static void F371 (int __state) { ModTimer.Exit (371, __state); }
    public static void P372 (out int __state) { __state = ModTimer.Enter (); }
    public static void F372 (int __state) { ModTimer.Exit (372, __state); }
    public static void P373 (out int __state) { __state = ModTimer.Enter (); }
    public static void F373 (int __state) { ModTimer.Exit (373, __state); }
    public static void P374 (out int __state) { __state = ModTimer.Enter (); }
    public static void F374 (int __state) { ModTimer.Exit (374, __state); }
    public static void P375 (out int __state) { __state = ModTimer.Enter (); }
    public static void F375 (int __state) { ModTimer.Exit (375, __state); }
    public static void P376 (out int __state) { __state = ModTimer.Enter (); }
    public static void F376 (int __state) { ModTimer.Exit (376, __state); }
    public static void P377 (out int __state) { __state = ModTimer.Enter (); }
    public static void F377 (int __state) { ModTimer.Exit (377, __state); }
    public static void P378 (out int __state) { __state = ModTimer.Enter (); }
    public static void F378 (int __state) { ModTimer.Exit (378, __state); }
    public static void P379 (out int __state) { __state = ModTimer.Enter (); }
    public static void F379 (int __state) { ModTimer.Exit (379, __state); }
    public static void P380 (out int __state) { __state = ModTimer.Enter (); }
    public static void F380 (int __state) { ModTimer.Exit (380, __state); }
    public static void P381 (out int __state) { __state = ModTimer.Enter (); }
    public static void F381 (int __state) { ModTimer.Exit (381, __state); }
    public static void P382 (out int __state) { __state = ModTimer.Enter (); }
    public static void F382 (int __state) { ModTimer.Exit (382, __state); }
    public static void P383 (out int __state) { __state = ModTimer.Enter (); }
    public static void F383 (int __state) { ModTimer.Exit (383, __state); }
    public static void P384 (out int __state) { __state = ModTimer.Enter (); }
    public static void F384 (int __state) { ModTimer.Exit (384, __state); }
    public static void P385 (out int __state) { __state = ModTimer.Enter (); }
    public static void F385 (int __state) { ModTimer.Exit (385, __state); }
    public static void P386 (out int __state) { __state = ModTimer.Enter (); }
    public static void F386 (int __state) { ModTimer.Exit (386, __state); }
    public static void P387 (out int __state) { __state = ModTimer.Enter (); }
    public static void F387 (int __state) { ModTimer.Exit (387, __state); }
    public static void P388 (out int __state) { __state = ModTimer.Enter (); }
    public static void F388 (int __state) { ModTimer.Exit (388, __state); }
    public static void P389 (out int __state) { __state = ModTimer.Enter (); }
    public static void F389 (int __state) { ModTimer.Exit (389, __state); }
    public static void P390 (out int __state) { __state = ModTimer.Enter (); }
    public static void F390 (int __state) { ModTimer.Exit (390, __state); }
    public static void P391 (out int __state) { __state = ModTimer.Enter (); }
    public static void F391 (int __state) { ModTimer.Exit (391, __state); }
    public static void P392 (out int __state) { __state = ModTimer.Enter (); }
    public static void F392 (int __state) { ModTimer.Exit (392, __state); }
    public static void P393 (out int __state) { __state = ModTimer.Enter (); }
    public static void F393 (int __state) { ModTimer.Exit (393, __state); }
    public static void P394 (out int __state) { __state = ModTimer.Enter (); }
    public static void F394 (int __state) { ModTimer.Exit (394, __state); }
    public static void P395 (out int __state) { __state = ModTimer.Enter (); }
    public static void F395 (int __state) { ModTimer.Exit (395, __state); }
    public static void P396 (out int __state) { __state = ModTimer.Enter (); }
    public static void F396 (int __state) { ModTimer.Exit (396, __state); }
    public static void P397 (out int __state) { __state = ModTimer.Enter (); }
    public static void F397 (int __state) { ModTimer.Exit (397, __state); }
    public static void P398 (out int __state) { __state = ModTimer.Enter (); }
    public static void F398 (int __state) { ModTimer.Exit (398, __state); }
    public static void P399 (out int __state) { __state = ModTimer.Enter (); }
    public static void F399 (int __state) { ModTimer.Exit (399, __state); }
    public static void P400 (out int __state) { __state = ModTimer.Enter (); }
    public static void F400 (int __state) { ModTimer.Exit (400, __state); }
    public static void P401 (out int __state) { __state = ModTimer.Enter (); }
    public static void F401 (int __state) { ModTimer.Exit (401, __state); }
    public static void P402 (out int __state) { __state = ModTimer.Enter (); }
    public static void F402 (int __state) { ModTimer.Exit (402, __state); }
    public static void P403 (out int __state) { __state = ModTimer.Enter (); }
    public static void F403 (int __state) { ModTimer.Exit (403, __state); }
    public static void P404 (out int __state) { __state = ModTimer.Enter (); }
    public static void F404 (int __state) { ModTimer.Exit (404, __state); }
    public static void P405 (out int __state) { __state = ModTimer.Enter (); }
    public static void F405 (int __state) { ModTimer.Exit (405, __state); }
    public static void P406 (out int __state) { __state = ModTimer.Enter (); }
    public static void F406 (int __state) { ModTimer.Exit (406, __state); }
    public static void P407 (out int __state) { __state = ModTimer.Enter (); }
    public static void F407 (int __state) { ModTimer.Exit (407, __state); }
    public static void P408 (out int __state) { __state = ModTimer.Enter (); }
    public static void F408 (int __state) { ModTimer.Exit (408, __state); }
    public static void P409 (out int __state) { __state = ModTimer.Enter (); }
    public static void F409 (int __state) { ModTimer.Exit (409, __state); }
    public static void P410 (out int __state) { __state = ModTimer.Enter (); }
    public static void F410 (int __state) { ModTimer.Exit (410, __state); }
    public static void P411 (out int __state) { __state = ModTimer.Enter (); }
    public static void F411 (int __state) { ModTimer.Exit (411, __state); }
    public static void P412 (out int __state) { __state = ModTimer.Enter (); }
    public static void F412 (int __state) { ModTimer.Exit (412, __state); }
    public static void P413 (out int __state) { __state = ModTimer.Enter (); }
    public static void F413 (int __state) { ModTimer.Exit (413, __state); }
    public static void P414 (out int __state) { __state = ModTimer.Enter (); }
    public static void F414 (int __state) { ModTimer.Exit (414, __state); }
    public static void P415 (out int __state) { __state = ModTimer.Enter (); }
    public static void F415 (int __state) { ModTimer.Exit (415, __state); }
    public static void P416 (out int __state) { __state = ModTimer.Enter (); }
    public static void F416 (int __state) { ModTimer.Exit (416, __state); }
    public static void P417 (out int __state) { __state = ModTimer.Enter (); }
    public static void F417 (int __state) { ModTimer.Exit (417, __state); }
    public static void P418 (out int __state) { __state = ModTimer.Enter (); }
    public static void F418 (int __state) { ModTimer.Exit (418, __state); }
    public static void P419 (out int __state) { __state = ModTimer.Enter (); }
    public static void F419 (int __state) { ModTimer.Exit (419, __state); }
    public static void P420 (out int __state) { __state = ModTimer.Enter (); }
    public static void F420 (int __state) { ModTimer.Exit (420, __state); }
    public static void P421 (out int __state) { __state = ModTimer.Enter (); }
    public static void F421 (int __state) { ModTimer.Exit (421, __state); }
    public static void P422 (out int __state) { __state = ModTimer.Enter (); }
    public static void F422 (int __state) { ModTimer.Exit (422, __state); }
    public static void P423 (out int __state) { __state = ModTimer.Enter (); }
    public static void F423 (int __state) { ModTimer.Exit (423, __state); }
    public static void P424 (out int __state) { __state = ModTimer.Enter (); }
    public static void F424 (int __state) { ModTimer.Exit (424, __state); }
    public static void P425 (out int __state) { __state = ModTimer.Enter (); }
    public static void F425 (int __state) { ModTimer.Exit (425, __state); }
    public static void P426 (out int __state) { __state = ModTimer.Enter (); }
    public static void F426 (int __state) { ModTimer.Exit (426, __state); }
    public static void P427 (out int __state) { __state = ModTimer.Enter (); }
    public static void F427 (int __state) { ModTimer.Exit (427, __state); }
    public static void P428 (out int __state) { __state = ModTimer.Enter (); }
    public static void F428 (int __state) { ModTimer.Exit (428, __state); }
    public static void P429 (out int __state) { __state = ModTimer.Enter (); }
    public static void F429 (int __state) { ModTimer.Exit (429, __state); }
    public static void P430 (out int __state) { __state = ModTimer.Enter (); }
    public static void F430 (int __state) { ModTimer.Exit (430, __state); }
    public static void P431 (out int __state) { __state = ModTimer.Enter (); }
    public static void F431 (int __state) { ModTimer.Exit (431, __state); }
    public static void P432 (out int __state) { __state = ModTimer.Enter (); }
    public static void F432 (int __state) { ModTimer.Exit (432, __state); }
    public static void P433 (out int __state) { __state = ModTimer.Enter (); }
    public static void F433 (int __state) { ModTimer.Exit (433, __state); }
    public static void P434 (out int __state) { __state = ModTimer.Enter (); }
    public static void F434 (int __state) { ModTimer.Exit (434, __state); }
    public static void P435 (out int __state) { __state = ModTimer.Enter (); }
    public static void F435 (int __state) { ModTimer.Exit (435, __state); }
    public static void P436 (out int __state) { __state = ModTimer.Enter (); }
    public static void F436 (int __state) { ModTimer.Exit (436, __state); }
    public static void P437 (out int __state) { __state = ModTimer.Enter (); }
    public static void F437 (int __state) { ModTimer.Exit (437, __state); }
    public static void P438 (out int __state) { __state = ModTimer.Enter (); }
    public static void F438 (int __state) { ModTimer.Exit (438, __state); }
    public static void P439 (out int __state) { __state = ModTimer.Enter (); }
    public static void F439 (int __state) { ModTimer.Exit (439, __state); }
    public static void P440 (out int __state) { __state = ModTimer.Enter (); }
    public static void F440 (int __state) { ModTimer.Exit (440, __state); }
    public static void P441 (out int __state) { __state = ModTimer.Enter (); }
    public static void F441 (int __state) { ModTimer.Exit (441, __state); }
    public static void P442 (out int __state) { __state = ModTimer.Enter (); }
    public static void F442 (int __state) { ModTimer.Exit (442, __state); }
    public static void P443 (out int __state) { __state = ModTimer.Enter (); }
    public static void F443 (int __state) { ModTimer.Exit (443, __state); }
    public static void P444 (out int __state) { __state = ModTimer.Enter (); }
    public static void F444 (int __state) { ModTimer.Exit (444, __state); }
    public static void P445 (out int __state) { __state = ModTimer.Enter (); }
    public static void F445 (int __state) { ModTimer.Exit (445, __state); }
    public static void P446 (out int __state) { __state = ModTimer.Enter (); }
    public static void F446 (int __state) { ModTimer.Exit (446, __state); }
    public static void P447 (out int __state) { __state = ModTimer.Enter (); }
    public static void F447 (int __state) { ModTimer.Exit (447, __state); }
    public static void P448 (out int __state) { __state = ModTimer.Enter (); }
    public static void F448 (int __state) { ModTimer.Exit (448, __state); }
    public static void P449 (out int __state) { __state = ModTimer.Enter (); }
    public static void F449 (int __state) { ModTimer.Exit (449, __state); }
    public static void P450 (out int __state) { __state = ModTimer.Enter (); }
    public static void F450 (int __state) { ModTimer.Exit (450, __state); }
    public static void P451 (out int __state) { __state = ModTimer.Enter (); }
    public static void F451 (int __state) { ModTimer.Exit (451, __state); }
    public static void P452 (out int __state) { __state = ModTimer.Enter (); }
    public static void F452 (int __state) { ModTimer.Exit (452, __state); }
    public static void P453 (out int __state) { __state = ModTimer.Enter (); }
    public static void F453 (int __state) { ModTimer.Exit (453, __state); }
    public static void P454 (out int __state) { __state = ModTimer.Enter (); }
    public static void F454 (int __state) { ModTimer.Exit (454, __state); }
    public static void P455 (out int __state) { __state = ModTimer.Enter (); }
    public static void F455 (int __state) { ModTimer.Exit (455, __state); }
    public static void P456 (out int __state) { __state = ModTimer.Enter (); }
    public static void F456 (int __state) { ModTimer.Exit (456, __state); }
    public static void P457 (out int __state) { __state = ModTimer.Enter (); }
    public static void F457 (int __state) { ModTimer.Exit (457, __state); }
    public static void P458 (out int __state) { __state = ModTimer.Enter (); }
    public static void F458 (int __state) { ModTimer.Exit (458, __state); }
    public static void P459 (out int __state) { __state = ModTimer.Enter (); }
    public static void F459 (int __state) { ModTimer.Exit (459, __state); }
    public static void P460 (out int __state) { __state = ModTimer.Enter (); }
    public static void F460 (int __state) { ModTimer.Exit (460, __state); }
    public static void P461 (out int __state) { __state = ModTimer.Enter (); }
    public static void F461 (int __state) { ModTimer.Exit (461, __state); }
    public static void P462 (out int __state) { __state = ModTimer.Enter (); }
    public static void F462 (int __state) { ModTimer.Exit (462, __state); }
    public static void P463 (out int __state) { __state = ModTimer.Enter (); }
    public static void F463 (int __state) { ModTimer.Exit (463, __state); }
    public static void P464 (out int __state) { __state = ModTimer.Enter (); }
    public static void F464 (int __state) { ModTimer.Exit (464, __state); }
    public static void P465 (out int __state) { __state = ModTimer.Enter (); }
    public static void F465 (int __state) { ModTimer.Exit (465, __state); }
    public static void P466 (out int __state) { __state = ModTimer.Enter (); }
    public static void F466 (int __state) { ModTimer.Exit (466, __state); }
    public static void P467 (out int __state) { __state = ModTimer.Enter (); }
    public static void F467 (int __state) { ModTimer.Exit (467, __state); }
    public static void P468 (out int __state) { __state = ModTimer.Enter (); }
    public static void F468 (int __state) { ModTimer.Exit (468, __state); }
    public static void P469 (out int __state) { __state = ModTimer.Enter (); }
    public static void F469 (int __state) { ModTimer.Exit (469, __state); }
    public static void P470 (out int __state) { __state = ModTimer.Enter (); }
    public static void F470 (int __state) { ModTimer.Exit (470, __state); }
    public static void P471 (out int __state) { __state = ModTimer.Enter (); }
    public static void F471 (int __state) { ModTimer.Exit (471, __state); }
    public static void P472 (out int __state) { __state = ModTimer.Enter (); }
    public static void F472 (int __state) { ModTimer.Exit (472, __state); }
    public static void P473 (out int __state) { __state = ModTimer.Enter (); }
    public static void F473 (int __state) { ModTimer.Exit (473, __state); }
    public static void P474 (out int __state) { __state = ModTimer.Enter (); }
    public static void F474 (int __state) { ModTimer.Exit (474, __state); }
    public static void P475 (out int __state) { __state = ModTimer.Enter (); }
    public static void F475 (int __state) { ModTimer.Exit (475, __state); }
    public static void P476 (out int __state) { __state = ModTimer.Enter (); }
    public static void F476 (int __state) { ModTimer.Exit (476, __state); }
    public static void P477 (out int __state) { __state = ModTimer.Enter (); }
    public static void F477 (int __state) { ModTimer.Exit (477, __state); }
    public static void P478 (out int __state) { __state = ModTimer.Enter (); }
    public static void F478 (int __state) { ModTimer.Exit (478, __state); }
    public static void P479 (out int __state) { __state = ModTimer.Enter (); }
    public static void F479 (int __state) { ModTimer.Exit (479, __state); }
    public static void P480 (out int __state) { __state = ModTimer.Enter (); }
    public static void F480 (int __state) { ModTimer.Exit (480, __state); }
    public static void P481 (out int __state) { __state = ModTimer.Enter (); }
    public static void F481 (int __state) { ModTimer.Exit (481, __state); }
    public static void P482 (out int __state) { __state = ModTimer.Enter (); }
    public static void F482 (int __state) { ModTimer.Exit (482, __state); }
    public static void P483 (out int __state) { __state = ModTimer.Enter (); }
    public static void F483 (int __state) { ModTimer.Exit (483, __state); }
    public static void P484 (out int __state) { __state = ModTimer.Enter (); }
    public static void F484 (int __state) { ModTimer.Exit (484, __state); }
    public static void P485 (out int __state) { __state = ModTimer.Enter (); }
    public static void F485 (int __state) { ModTimer.Exit (485, __state); }
    public static void P486 (out int __state) { __state = ModTimer.Enter (); }
    public static void F486 (int __state) { ModTimer.Exit (486, __state); }
    public static void P487 (out int __state) { __state = ModTimer.Enter (); }
    public static void F487 (int __state) { ModTimer.Exit (487, __state); }
    public static void P488 (out int __state) { __state = ModTimer.Enter (); }
    public static void F488 (int __state) { ModTimer.Exit (488, __state); }
    public static void P489 (out int __state) { __state = ModTimer.Enter (); }
    public static void F489 (int __state) { ModTimer.Exit (489, __state); }
    public static void P490 (out int __state) { __state = ModTimer.Enter (); }
    public static void F490 (int __state) { ModTimer.Exit (490, __state); }
    public static void P491 (out int __state) { __state = ModTimer.Enter (); }
    public static void F491 (int __state) { ModTimer.Exit (491, __state); }
    public static void P492 (out int __state) { __state = ModTimer.Enter (); }
    public static void F492 (int __state) { ModTimer.Exit (492, __state); }
    public static void P493 (out int __state) { __state = ModTimer.Enter (); }
    public static void F493 (int __state) { ModTimer.Exit (493, __state); }
    public static void P494 (out int __state) { __state = ModTimer.Enter (); }
    public static void F494 (int __state) { ModTimer.Exit (494, __state); }
    public static void P495 (out int __state) { __state = ModTimer.Enter (); }
    public static void F495 (int __state) { ModTimer.Exit (495, __state); }
    public static void P496 (out int __state) { __state = ModTimer.Enter (); }
    public static void F496 (int __state) { ModTimer.Exit (496, __state); }
    public static void P497 (out int __state) { __state = ModTimer.Enter (); }
    public static void F497 (int __state) { ModTimer.Exit (497, __state); }
    public static void P498 (out int __state) { __state = ModTimer.Enter (); }
    public static void F498 (int __state) { ModTimer.Exit (498, __state); }
    public static void P499 (out int __state) { __state = ModTimer.Enter (); }
    public static void F499 (int __state) { ModTimer.Exit (499, __state); }
    public static void P500 (out int __state) { __state = ModTimer.Enter (); }
    public static void F500 (int __state) { ModTimer.Exit (500, __state); }
    public static void P501 (out int __state) { __state = ModTimer.Enter (); }
    public static void F501 (int __state) { ModTimer.Exit (501, __state); }
    public static void P502 (out int __state) { __state = ModTimer.Enter (); }
    public static void F502 (int __state) { ModTimer.Exit (502, __state); }
    public static void P503 (out int __state) { __state = ModTimer.Enter (); }
    public static void F503 (int __state) { ModTimer.Exit (503, __state); }
    public static void P504 (out int __state) { __state = ModTimer.Enter (); }
    public static void F504 (int __state) { ModTimer.Exit (504, __state); }
    public static void P505 (out int __state) { __state = ModTimer.Enter (); }
    public static void F505 (int __state) { ModTimer.Exit (505, __state); }
    public static void P506 (out int __state) { __state = ModTimer.Enter (); }
    public static void F506 (int __state) { ModTimer.Exit (506, __state); }
    public static void P507 (out int __state) { __state = ModTimer.Enter (); }
    public static void F507 (int __state) { ModTimer.Exit (507, __state); }
    public static void P508 (out int __state) { __state = ModTimer.Enter (); }
    public static void F508 (int __state) { ModTimer.Exit (508, __state); }
    public static void P509 (out int __state) { __state = ModTimer.Enter (); }
    public static void F509 (int __state) { ModTimer.Exit (509, __state); }
    public static void P510 (out int __state) { __state = ModTimer.Enter (); }
    public static void F510 (int __state) { ModTimer.Exit (510, __state); }
    /// <summary>
    /// P511 is the last slot in the lower half, 0 to 511, of the Count slots. Like every P method,
    /// it only captures the value from Enter for the caller to hold.
    /// </summary>
    public static void P511 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F511 passes 511, which is Count / 2 - 1 with Count at 1024. The slot numbers run in one
    /// straight line here; there is no split into separate halves.
    /// </summary>
    public static void F511 (int __state) { ModTimer.Exit (511, __state); }
    /// <summary>
    /// P512 begins the upper half, 512 to 1023. Half of Count is 1024 / 2 = 512, so this is the
    /// first index at or above the midpoint.
    /// </summary>
    public static void P512 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F512 passes 512. Because each F method hard-codes its own number, moving or renaming a
    /// method would change which slot it reports. The name and the literal must agree, P512 with
    /// 512, for a caller that pairs by name to report under the expected index.
    /// </summary>
    public static void F512 (int __state) { ModTimer.Exit (512, __state); }
    public static void P513 (out int __state) { __state = ModTimer.Enter (); }
    public static void F513 (int __state) { ModTimer.Exit (513, __state); }
    public static void P514 (out int __state) { __state = ModTimer.Enter (); }
    public static void F514 (int __state) { ModTimer.Exit (514, __state); }
    public static void P515 (out int __state) { __state = ModTimer.Enter (); }
    public static void F515 (int __state) { ModTimer.Exit (515, __state); }
    public static void P516 (out int __state) { __state = ModTimer.Enter (); }
    public static void F516 (int __state) { ModTimer.Exit (516, __state); }
    public static void P517 (out int __state) { __state = ModTimer.Enter (); }
    public static void F517 (int __state) { ModTimer.Exit (517, __state); }
    public static void P518 (out int __state) { __state = ModTimer.Enter (); }
    public static void F518 (int __state) { ModTimer.Exit (518, __state); }
    public static void P519 (out int __state) { __state = ModTimer.Enter (); }
    public static void F519 (int __state) { ModTimer.Exit (519, __state); }
    public static void P520 (out int __state) { __state = ModTimer.Enter (); }
    public static void F520 (int __state) { ModTimer.Exit (520, __state); }
    public static void P521 (out int __state) { __state = ModTimer.Enter (); }
    public static void F521 (int __state) { ModTimer.Exit (521, __state); }
    public static void P522 (out int __state) { __state = ModTimer.Enter (); }
    public static void F522 (int __state) { ModTimer.Exit (522, __state); }
    public static void P523 (out int __state) { __state = ModTimer.Enter (); }
    public static void F523 (int __state) { ModTimer.Exit (523, __state); }
    public static void P524 (out int __state) { __state = ModTimer.Enter (); }
    public static void F524 (int __state) { ModTimer.Exit (524, __state); }
    public static void P525 (out int __state) { __state = ModTimer.Enter (); }
    public static void F525 (int __state) { ModTimer.Exit (525, __state); }
    public static void P526 (out int __state) { __state = ModTimer.Enter (); }
    public static void F526 (int __state) { ModTimer.Exit (526, __state); }
    public static void P527 (out int __state) { __state = ModTimer.Enter (); }
    public static void F527 (int __state) { ModTimer.Exit (527, __state); }
    public static void P528 (out int __state) { __state = ModTimer.Enter (); }
    public static void F528 (int __state) { ModTimer.Exit (528, __state); }
    public static void P529 (out int __state) { __state = ModTimer.Enter (); }
    public static void F529 (int __state) { ModTimer.Exit (529, __state); }
    public static void P530 (out int __state) { __state = ModTimer.Enter (); }
    public static void F530 (int __state) { ModTimer.Exit (530, __state); }
    public static void P531 (out int __state) { __state = ModTimer.Enter (); }
    public static void F531 (int __state) { ModTimer.Exit (531, __state); }
    public static void P532 (out int __state) { __state = ModTimer.Enter (); }
    public static void F532 (int __state) { ModTimer.Exit (532, __state); }
    public static void P533 (out int __state) { __state = ModTimer.Enter (); }
    public static void F533 (int __state) { ModTimer.Exit (533, __state); }
    public static void P534 (out int __state) { __state = ModTimer.Enter (); }
    public static void F534 (int __state) { ModTimer.Exit (534, __state); }
    public static void P535 (out int __state) { __state = ModTimer.Enter (); }
    public static void F535 (int __state) { ModTimer.Exit (535, __state); }
    public static void P536 (out int __state) { __state = ModTimer.Enter (); }
    public static void F536 (int __state) { ModTimer.Exit (536, __state); }
    public static void P537 (out int __state) { __state = ModTimer.Enter (); }
    public static void F537 (int __state) { ModTimer.Exit (537, __state); }
    public static void P538 (out int __state) { __state = ModTimer.Enter (); }
    public static void F538 (int __state) { ModTimer.Exit (538, __state); }
    public static void P539 (out int __state) { __state = ModTimer.Enter (); }
    public static void F539 (int __state) { ModTimer.Exit (539, __state); }
    public static void P540 (out int __state) { __state = ModTimer.Enter (); }
    public static void F540 (int __state) { ModTimer.Exit (540, __state); }
    public static void P541 (out int __state) { __state = ModTimer.Enter (); }
    public static void F541 (int __state) { ModTimer.Exit (541, __state); }
    public static void P542 (out int __state) { __state = ModTimer.Enter (); }
    public static void F542 (int __state) { ModTimer.Exit (542, __state); }
    public static void P543 (out int __state) { __state = ModTimer.Enter (); }
    public static void F543 (int __state) { ModTimer.Exit (543, __state); }
    public static void P544 (out int __state) { __state = ModTimer.Enter (); }
    public static void F544 (int __state) { ModTimer.Exit (544, __state); }
    public static void P545 (out int __state) { __state = ModTimer.Enter (); }
    public static void F545 (int __state) { ModTimer.Exit (545, __state); }
    public static void P546 (out int __state) { __state = ModTimer.Enter (); }
    public static void F546 (int __state) { ModTimer.Exit (546, __state); }
    public static void P547 (out int __state) { __state = ModTimer.Enter (); }
    public static void F547 (int __state) { ModTimer.Exit (547, __state); }
    public static void P548 (out int __state) { __state = ModTimer.Enter (); }
    public static void F548 (int __state) { ModTimer.Exit (548, __state); }
    public static void P549 (out int __state) { __state = ModTimer.Enter (); }
    public static void F549 (int __state) { ModTimer.Exit (549, __state); }
    public static void P550 (out int __state) { __state = ModTimer.Enter (); }
    public static void F550 (int __state) { ModTimer.Exit (550, __state); }
    public static void P551 (out int __state) { __state = ModTimer.Enter (); }
    public static void F551 (int __state) { ModTimer.Exit (551, __state); }
    public static void P552 (out int __state) { __state = ModTimer.Enter (); }
    public static void F552 (int __state) { ModTimer.Exit (552, __state); }
    public static void P553 (out int __state) { __state = ModTimer.Enter (); }
    public static void F553 (int __state) { ModTimer.Exit (553, __state); }
    public static void P554 (out int __state) { __state = ModTimer.Enter (); }
    public static void F554 (int __state) { ModTimer.Exit (554, __state); }
    public static void P555 (out int __state) { __state = ModTimer.Enter (); }
    public static void F555 (int __state) { ModTimer.Exit (555, __state); }
    public static void P556 (out int __state) { __state = ModTimer.Enter (); }
    public static void F556 (int __state) { ModTimer.Exit (556, __state); }
    public static void P557 (out int __state) { __state = ModTimer.Enter (); }
    public static void F557 (int __state) { ModTimer.Exit (557, __state); }
    public static void P558 (out int __state) { __state = ModTimer.Enter (); }
    public static void F558 (int __state) { ModTimer.Exit (558, __state); }
    public static void P559 (out int __state) { __state = ModTimer.Enter (); }
    public static void F559 (int __state) { ModTimer.Exit (559, __state); }
    public static void P560 (out int __state) { __state = ModTimer.Enter (); }
    public static void F560 (int __state) { ModTimer.Exit (560, __state); }
    public static void P561 (out int __state) { __state = ModTimer.Enter (); }
    public static void F561 (int __state) { ModTimer.Exit (561, __state); }
    public static void P562 (out int __state) { __state = ModTimer.Enter (); }
    public static void F562 (int __state) { ModTimer.Exit (562, __state); }
    public static void P563 (out int __state) { __state = ModTimer.Enter (); }
    public static void F563 (int __state) { ModTimer.Exit (563, __state); }
    public static void P564 (out int __state) { __state = ModTimer.Enter (); }
    public static void F564 (int __state) { ModTimer.Exit (564, __state); }
    public static void P565 (out int __state) { __state = ModTimer.Enter (); }
    public static void F565 (int __state) { ModTimer.Exit (565, __state); }
    public static void P566 (out int __state) { __state = ModTimer.Enter (); }
    public static void F566 (int __state) { ModTimer.Exit (566, __state); }
    public static void P567 (out int __state) { __state = ModTimer.Enter (); }
    public static void F567 (int __state) { ModTimer.Exit (567, __state); }
    public static void P568 (out int __state) { __state = ModTimer.Enter (); }
    public static void F568 (int __state) { ModTimer.Exit (568, __state); }
    public static void P569 (out int __state) { __state = ModTimer.Enter (); }
    public static void F569 (int __state) { ModTimer.Exit (569, __state); }
    public static void P570 (out int __state) { __state = ModTimer.Enter (); }
    public static void F570 (int __state) { ModTimer.Exit (570, __state); }
    public static void P571 (out int __state) { __state = ModTimer.Enter (); }
    public static void F571 (int __state) { ModTimer.Exit (571, __state); }
    public static void P572 (out int __state) { __state = ModTimer.Enter (); }
    public static void F572 (int __state) { ModTimer.Exit (572, __state); }
    public static void P573 (out int __state) { __state = ModTimer.Enter (); }
    public static void F573 (int __state) { ModTimer.Exit (573, __state); }
    public static void P574 (out int __state) { __state = ModTimer.Enter (); }
    public static void F574 (int __state) { ModTimer.Exit (574, __state); }
    public static void P575 (out int __state) { __state = ModTimer.Enter (); }
    public static void F575 (int __state) { ModTimer.Exit (575, __state); }
    public static void P576 (out int __state) { __state = ModTimer.Enter (); }
    public static void F576 (int __state) { ModTimer.Exit (576, __state); }
    public static void P577 (out int __state) { __state = ModTimer.Enter (); }
    public static void F577 (int __state) { ModTimer.Exit (577, __state); }
    public static void P578 (out int __state) { __state = ModTimer.Enter (); }
    public static void F578 (int __state) { ModTimer.Exit (578, __state); }
    public static void P579 (out int __state) { __state = ModTimer.Enter (); }
    public static void F579 (int __state) { ModTimer.Exit (579, __state); }
    public static void P580 (out int __state) { __state = ModTimer.Enter (); }
    public static void F580 (int __state) { ModTimer.Exit (580, __state); }
    public static void P581 (out int __state) { __state = ModTimer.Enter (); }
    public static void F581 (int __state) { ModTimer.Exit (581, __state); }
    public static void P582 (out int __state) { __state = ModTimer.Enter (); }
    public static void F582 (int __state) { ModTimer.Exit (582, __state); }
    public static void P583 (out int __state) { __state = ModTimer.Enter (); }
    public static void F583 (int __state) { ModTimer.Exit (583, __state); }
    public static void P584 (out int __state) { __state = ModTimer.Enter (); }
    public static void F584 (int __state) { ModTimer.Exit (584, __state); }
    public static void P585 (out int __state) { __state = ModTimer.Enter (); }
    public static void F585 (int __state) { ModTimer.Exit (585, __state); }
    public static void P586 (out int __state) { __state = ModTimer.Enter (); }
    public static void F586 (int __state) { ModTimer.Exit (586, __state); }
    public static void P587 (out int __state) { __state = ModTimer.Enter (); }
    public static void F587 (int __state) { ModTimer.Exit (587, __state); }
    public static void P588 (out int __state) { __state = ModTimer.Enter (); }
    public static void F588 (int __state) { ModTimer.Exit (588, __state); }
    public static void P589 (out int __state) { __state = ModTimer.Enter (); }
    public static void F589 (int __state) { ModTimer.Exit (589, __state); }
    public static void P590 (out int __state) { __state = ModTimer.Enter (); }
    public static void F590 (int __state) { ModTimer.Exit (590, __state); }
    public static void P591 (out int __state) { __state = ModTimer.Enter (); }
    public static void F591 (int __state) { ModTimer.Exit (591, __state); }
    public static void P592 (out int __state) { __state = ModTimer.Enter (); }
    public static void F592 (int __state) { ModTimer.Exit (592, __state); }
    public static void P593 (out int __state) { __state = ModTimer.Enter (); }
    public static void F593 (int __state) { ModTimer.Exit (593, __state); }
    public static void P594 (out int __state) { __state = ModTimer.Enter (); }
    public static void F594 (int __state) { ModTimer.Exit (594, __state); }
    public static void P595 (out int __state) { __state = ModTimer.Enter (); }
    public static void F595 (int __state) { ModTimer.Exit (595, __state); }
    public static void P596 (out int __state) { __state = ModTimer.Enter (); }
    public static void F596 (int __state) { ModTimer.Exit (596, __state); }
    public static void P597 (out int __state) { __state = ModTimer.Enter (); }
    public static void F597 (int __state) { ModTimer.Exit (597, __state); }
    public static void P598 (out int __state) { __state = ModTimer.Enter (); }
    public static void F598 (int __state) { ModTimer.Exit (598, __state); }
    public static void P599 (out int __state) { __state = ModTimer.Enter (); }
    public static void F599 (int __state) { ModTimer.Exit (599, __state); }
    public static void P600 (out int __state) { __state = ModTimer.Enter (); }
    public static void F600 (int __state) { ModTimer.Exit (600, __state); }
    public static void P601 (out int __state) { __state = ModTimer.Enter (); }
    public static void F601 (int __state) { ModTimer.Exit (601, __state); }
    public static void P602 (out int __state) { __state = ModTimer.Enter (); }
    public static void F602 (int __state) { ModTimer.Exit (602, __state); }
    public static void P603 (out int __state) { __state = ModTimer.Enter (); }
    public static void F603 (int __state) { ModTimer.Exit (603, __state); }
    public static void P604 (out int __state) { __state = ModTimer.Enter (); }
    public static void F604 (int __state) { ModTimer.Exit (604, __state); }
    public static void P605 (out int __state) { __state = ModTimer.Enter (); }
    public static void F605 (int __state) { ModTimer.Exit (605, __state); }
    public static void P606 (out int __state) { __state = ModTimer.Enter (); }
    public static void F606 (int __state) { ModTimer.Exit (606, __state); }
    public static void P607 (out int __state) { __state = ModTimer.Enter (); }
    public static void F607 (int __state) { ModTimer.Exit (607, __state); }
    public static void P608 (out int __state) { __state = ModTimer.Enter (); }
    public static void F608 (int __state) { ModTimer.Exit (608, __state); }
    public static void P609 (out int __state) { __state = ModTimer.Enter (); }
    public static void F609 (int __state) { ModTimer.Exit (609, __state); }
    public static void P610 (out int __state) { __state = ModTimer.Enter (); }
    public static void F610 (int __state) { ModTimer.Exit (610, __state); }
    public static void P611 (out int __state) { __state = ModTimer.Enter (); }
    public static void F611 (int __state) { ModTimer.Exit (611, __state); }
    public static void P612 (out int __state) { __state = ModTimer.Enter (); }
    public static void F612 (int __state) { ModTimer.Exit (612, __state); }
    public static void P613 (out int __state) { __state = ModTimer.Enter (); }
    public static void F613 (int __state) { ModTimer.Exit (613, __state); }
    public static void P614 (out int __state) { __state = ModTimer.Enter (); }
    public static void F614 (int __state) { ModTimer.Exit (614, __state); }
    public static void P615 (out int __state) { __state = ModTimer.Enter (); }
    public static void F615 (int __state) { ModTimer.Exit (615, __state); }
    public static void P616 (out int __state) { __state = ModTimer.Enter (); }
    public static void F616 (int __state) { ModTimer.Exit (616, __state); }
    public static void P617 (out int __state) { __state = ModTimer.Enter (); }
    public static void F617 (int __state) { ModTimer.Exit (617, __state); }
    public static void P618 (out int __state) { __state = ModTimer.Enter (); }
    public static void F618 (int __state) { ModTimer.Exit (618, __state); }
    public static void P619 (out int __state) { __state = ModTimer.Enter (); }
    public static void F619 (int __state) { ModTimer.Exit (619, __state); }
    public static void P620 (out int __state) { __state = ModTimer.Enter (); }
    public static void F620 (int __state) { ModTimer.Exit (620, __state); }
    public static void P621 (out int __state) { __state = ModTimer.Enter (); }
    public static void F621 (int __state) { ModTimer.Exit (621, __state); }
    public static void P622 (out int __state) { __state = ModTimer.Enter (); }
    public static void F622 (int __state) { ModTimer.Exit (622, __state); }
    public static void P623 (out int __state) { __state = ModTimer.Enter (); }
    public static void F623 (int __state) { ModTimer.Exit (623, __state); }
    public static void P624 (out int __state) { __state = ModTimer.Enter (); }
    public static void F624 (int __state) { ModTimer.Exit (624, __state); }
    public static void P625 (out int __state) { __state = ModTimer.Enter (); }
    public static void F625 (int __state) { ModTimer.Exit (625, __state); }
    public static void P626 (out int __state) { __state = ModTimer.Enter (); }
    public static void F626 (int __state) { ModTimer.Exit (626, __state); }
    public static void P627 (out int __state) { __state = ModTimer.Enter (); }
    public static void F627 (int __state) { ModTimer.Exit (627, __state); }
    public static void P628 (out int __state) { __state = ModTimer.Enter (); }
    public static void F628 (int __state) { ModTimer.Exit (628, __state); }
    public static void P629 (out int __state) { __state = ModTimer.Enter (); }
    public static void F629 (int __state) { ModTimer.Exit (629, __state); }
    public static void P630 (out int __state) { __state = ModTimer.Enter (); }
    public static void F630 (int __state) { ModTimer.Exit (630, __state); }
    public static void P631 (out int __state) { __state = ModTimer.Enter (); }
    public static void F631 (int __state) { ModTimer.Exit (631, __state); }
    public static void P632 (out int __state) { __state = ModTimer.Enter (); }
    public static void F632 (int __state) { ModTimer.Exit (632, __state); }
    public static void P633 (out int __state) { __state = ModTimer.Enter (); }
    public static void F633 (int __state) { ModTimer.Exit (633, __state); }
    public static void P634 (out int __state) { __state = ModTimer.Enter (); }
    public static void F634 (int __state) { ModTimer.Exit (634, __state); }
    public static void P635 (out int __state) { __state = ModTimer.Enter (); }
    public static void F635 (int __state) { ModTimer.Exit (635, __state); }
    public static void P636 (out int __state) { __state = ModTimer.Enter (); }
    public static void F636 (int __state) { ModTimer.Exit (636, __state); }
    public static void P637 (out int __state) { __state = ModTimer.Enter (); }
    public static void F637 (int __state) { ModTimer.Exit (637, __state); }
    public static void P638 (out int __state) { __state = ModTimer.Enter (); }
    public static void F638 (int __state) { ModTimer.Exit (638, __state); }
    public static void P639 (out int __state) { __state = ModTimer.Enter (); }
    public static void F639 (int __state) { ModTimer.Exit (639, __state); }
    /// <summary>
    /// P640 opens slot 640, which falls in the third quarter, 512 to 767. The captured value is
    /// kept only in the caller's out variable, so many slots can be open at once without their
    /// values touching each other here.
    /// </summary>
    public static void P640 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F640 passes 640 and the value the caller held since P640. Slots itself would not notice a
    /// call out of order, such as F640 before P640; it simply forwards the int it is given.
    /// </summary>
    public static void F640 (int __state) { ModTimer.Exit (640, __state); }
    public static void P641 (out int __state) { __state = ModTimer.Enter (); }
    public static void F641 (int __state) { ModTimer.Exit (641, __state); }
    public static void P642 (out int __state) { __state = ModTimer.Enter (); }
    public static void F642 (int __state) { ModTimer.Exit (642, __state); }
    public static void P643 (out int __state) { __state = ModTimer.Enter (); }
    public static void F643 (int __state) { ModTimer.Exit (643, __state); }
    public static void P644 (out int __state) { __state = ModTimer.Enter (); }
    public static void F644 (int __state) { ModTimer.Exit (644, __state); }
    public static void P645 (out int __state) { __state = ModTimer.Enter (); }
    public static void F645 (int __state) { ModTimer.Exit (645, __state); }
    public static void P646 (out int __state) { __state = ModTimer.Enter (); }
    public static void F646 (int __state) { ModTimer.Exit (646, __state); }
    public static void P647 (out int __state) { __state = ModTimer.Enter (); }
    public static void F647 (int __state) { ModTimer.Exit (647, __state); }
    public static void P648 (out int __state) { __state = ModTimer.Enter (); }
    public static void F648 (int __state) { ModTimer.Exit (648, __state); }
    public static void P649 (out int __state) { __state = ModTimer.Enter (); }
    public static void F649 (int __state) { ModTimer.Exit (649, __state); }
    public static void P650 (out int __state) { __state = ModTimer.Enter (); }
    public static void F650 (int __state) { ModTimer.Exit (650, __state); }
    public static void P651 (out int __state) { __state = ModTimer.Enter (); }
    public static void F651 (int __state) { ModTimer.Exit (651, __state); }
    public static void P652 (out int __state) { __state = ModTimer.Enter (); }
    public static void F652 (int __state) { ModTimer.Exit (652, __state); }
    public static void P653 (out int __state) { __state = ModTimer.Enter (); }
    public static void F653 (int __state) { ModTimer.Exit (653, __state); }
    public static void P654 (out int __state) { __state = ModTimer.Enter (); }
    public static void F654 (int __state) { ModTimer.Exit (654, __state); }
    public static void P655 (out int __state) { __state = ModTimer.Enter (); }
    public static void F655 (int __state) { ModTimer.Exit (655, __state); }
    public static void P656 (out int __state) { __state = ModTimer.Enter (); }
    public static void F656 (int __state) { ModTimer.Exit (656, __state); }
    public static void P657 (out int __state) { __state = ModTimer.Enter (); }
    public static void F657 (int __state) { ModTimer.Exit (657, __state); }
    public static void P658 (out int __state) { __state = ModTimer.Enter (); }
    public static void F658 (int __state) { ModTimer.Exit (658, __state); }
    public static void P659 (out int __state) { __state = ModTimer.Enter (); }
    public static void F659 (int __state) { ModTimer.Exit (659, __state); }
    public static void P660 (out int __state) { __state = ModTimer.Enter (); }
    public static void F660 (int __state) { ModTimer.Exit (660, __state); }
    public static void P661 (out int __state) { __state = ModTimer.Enter (); }
    public static void F661 (int __state) { ModTimer.Exit (661, __state); }
    public static void P662 (out int __state) { __state = ModTimer.Enter (); }
    public static void F662 (int __state) { ModTimer.Exit (662, __state); }
    public static void P663 (out int __state) { __state = ModTimer.Enter (); }
    public static void F663 (int __state) { ModTimer.Exit (663, __state); }
    public static void P664 (out int __state) { __state = ModTimer.Enter (); }
    public static void F664 (int __state) { ModTimer.Exit (664, __state); }
    public static void P665 (out int __state) { __state = ModTimer.Enter (); }
    public static void F665 (int __state) { ModTimer.Exit (665, __state); }
    public static void P666 (out int __state) { __state = ModTimer.Enter (); }
    public static void F666 (int __state) { ModTimer.Exit (666, __state); }
    public static void P667 (out int __state) { __state = ModTimer.Enter (); }
    public static void F667 (int __state) { ModTimer.Exit (667, __state); }
    public static void P668 (out int __state) { __state = ModTimer.Enter (); }
    public static void F668 (int __state) { ModTimer.Exit (668, __state); }
    public static void P669 (out int __state) { __state = ModTimer.Enter (); }
    public static void F669 (int __state) { ModTimer.Exit (669, __state); }
    public static void P670 (out int __state) { __state = ModTimer.Enter (); }
    public static void F670 (int __state) { ModTimer.Exit (670, __state); }
    public static void P671 (out int __state) { __state = ModTimer.Enter (); }
    public static void F671 (int __state) { ModTimer.Exit (671, __state); }
    public static void P672 (out int __state) { __state = ModTimer.Enter (); }
    public static void F672 (int __state) { ModTimer.Exit (672, __state); }
    public static void P673 (out int __state) { __state = ModTimer.Enter (); }
    public static void F673 (int __state) { ModTimer.Exit (673, __state); }
    public static void P674 (out int __state) { __state = ModTimer.Enter (); }
    public static void F674 (int __state) { ModTimer.Exit (674, __state); }
    public static void P675 (out int __state) { __state = ModTimer.Enter (); }
    public static void F675 (int __state) { ModTimer.Exit (675, __state); }
    public static void P676 (out int __state) { __state = ModTimer.Enter (); }
    public static void F676 (int __state) { ModTimer.Exit (676, __state); }
    public static void P677 (out int __state) { __state = ModTimer.Enter (); }
    public static void F677 (int __state) { ModTimer.Exit (677, __state); }
    public static void P678 (out int __state) { __state = ModTimer.Enter (); }
    public static void F678 (int __state) { ModTimer.Exit (678, __state); }
    public static void P679 (out int __state) { __state = ModTimer.Enter (); }
    public static void F679 (int __state) { ModTimer.Exit (679, __state); }
    public static void P680 (out int __state) { __state = ModTimer.Enter (); }
    public static void F680 (int __state) { ModTimer.Exit (680, __state); }
    public static void P681 (out int __state) { __state = ModTimer.Enter (); }
    public static void F681 (int __state) { ModTimer.Exit (681, __state); }
    public static void P682 (out int __state) { __state = ModTimer.Enter (); }
    public static void F682 (int __state) { ModTimer.Exit (682, __state); }
    public static void P683 (out int __state) { __state = ModTimer.Enter (); }
    public static void F683 (int __state) { ModTimer.Exit (683, __state); }
    public static void P684 (out int __state) { __state = ModTimer.Enter (); }
    public static void F684 (int __state) { ModTimer.Exit (684, __state); }
    public static void P685 (out int __state) { __state = ModTimer.Enter (); }
    public static void F685 (int __state) { ModTimer.Exit (685, __state); }
    public static void P686 (out int __state) { __state = ModTimer.Enter (); }
    public static void F686 (int __state) { ModTimer.Exit (686, __state); }
    public static void P687 (out int __state) { __state = ModTimer.Enter (); }
    public static void F687 (int __state) { ModTimer.Exit (687, __state); }
    public static void P688 (out int __state) { __state = ModTimer.Enter (); }
    public static void F688 (int __state) { ModTimer.Exit (688, __state); }
    public static void P689 (out int __state) { __state = ModTimer.Enter (); }
    public static void F689 (int __state) { ModTimer.Exit (689, __state); }
    public static void P690 (out int __state) { __state = ModTimer.Enter (); }
    public static void F690 (int __state) { ModTimer.Exit (690, __state); }
    public static void P691 (out int __state) { __state = ModTimer.Enter (); }
    public static void F691 (int __state) { ModTimer.Exit (691, __state); }
    public static void P692 (out int __state) { __state = ModTimer.Enter (); }
    public static void F692 (int __state) { ModTimer.Exit (692, __state); }
    public static void P693 (out int __state) { __state = ModTimer.Enter (); }
    public static void F693 (int __state) { ModTimer.Exit (693, __state); }
    public static void P694 (out int __state) { __state = ModTimer.Enter (); }
    public static void F694 (int __state) { ModTimer.Exit (694, __state); }
    public static void P695 (out int __state) { __state = ModTimer.Enter (); }
    public static void F695 (int __state) { ModTimer.Exit (695, __state); }
    public static void P696 (out int __state) { __state = ModTimer.Enter (); }
    public static void F696 (int __state) { ModTimer.Exit (696, __state); }
    public static void P697 (out int __state) { __state = ModTimer.Enter (); }
    public static void F697 (int __state) { ModTimer.Exit (697, __state); }
    public static void P698 (out int __state) { __state = ModTimer.Enter (); }
    public static void F698 (int __state) { ModTimer.Exit (698, __state); }
    public static void P699 (out int __state) { __state = ModTimer.Enter (); }
    public static void F699 (int __state) { ModTimer.Exit (699, __state); }
    public static void P700 (out int __state) { __state = ModTimer.Enter (); }
    public static void F700 (int __state) { ModTimer.Exit (700, __state); }
    public static void P701 (out int __state) { __state = ModTimer.Enter (); }
    public static void F701 (int __state) { ModTimer.Exit (701, __state); }
    public static void P702 (out int __state) { __state = ModTimer.Enter (); }
    public static void F702 (int __state) { ModTimer.Exit (702, __state); }
    public static void P703 (out int __state) { __state = ModTimer.Enter (); }
    public static void F703 (int __state) { ModTimer.Exit (703, __state); }
    public static void P704 (out int __state) { __state = ModTimer.Enter (); }
    public static void F704 (int __state) { ModTimer.Exit (704, __state); }
    public static void P705 (out int __state) { __state = ModTimer.Enter (); }
    public static void F705 (int __state) { ModTimer.Exit (705, __state); }
    public static void P706 (out int __state) { __state = ModTimer.Enter (); }
    public static void F706 (int __state) { ModTimer.Exit (706, __state); }
    public static void P707 (out int __state) { __state = ModTimer.Enter (); }
    public static void F707 (int __state) { ModTimer.Exit (707, __state); }
    public static void P708 (out int __state) { __state = ModTimer.Enter (); }
    public static void F708 (int __state) { ModTimer.Exit (708, __state); }
    public static void P709 (out int __state) { __state = ModTimer.Enter (); }
    public static void F709 (int __state) { ModTimer.Exit (709, __state); }
    public static void P710 (out int __state) { __state = ModTimer.Enter (); }
    public static void F710 (int __state) { ModTimer.Exit (710, __state); }
    public static void P711 (out int __state) { __state = ModTimer.Enter (); }
    public static void F711 (int __state) { ModTimer.Exit (711, __state); }
    public static void P712 (out int __state) { __state = ModTimer.Enter (); }
    public static void F712 (int __state) { ModTimer.Exit (712, __state); }
    public static void P713 (out int __state) { __state = ModTimer.Enter (); }
    public static void F713 (int __state) { ModTimer.Exit (713, __state); }
    public static void P714 (out int __state) { __state = ModTimer.Enter (); }
    public static void F714 (int __state) { ModTimer.Exit (714, __state); }
    public static void P715 (out int __state) { __state = ModTimer.Enter (); }
    public static void F715 (int __state) { ModTimer.Exit (715, __state); }
    public static void P716 (out int __state) { __state = ModTimer.Enter (); }
    public static void F716 (int __state) { ModTimer.Exit (716, __state); }
    public static void P717 (out int __state) { __state = ModTimer.Enter (); }
    public static void F717 (int __state) { ModTimer.Exit (717, __state); }
    public static void P718 (out int __state) { __state = ModTimer.Enter (); }
    public static void F718 (int __state) { ModTimer.Exit (718, __state); }
    public static void P719 (out int __state) { __state = ModTimer.Enter (); }
    public static void F719 (int __state) { ModTimer.Exit (719, __state); }
    public static void P720 (out int __state) { __state = ModTimer.Enter (); }
    public static void F720 (int __state) { ModTimer.Exit (720, __state); }
    public static void P721 (out int __state) { __state = ModTimer.Enter (); }
    public static void F721 (int __state) { ModTimer.Exit (721, __state); }
    public static void P722 (out int __state) { __state = ModTimer.Enter (); }
    public static void F722 (int __state) { ModTimer.Exit (722, __state); }
    public static void P723 (out int __state) { __state = ModTimer.Enter (); }
    public static void F723 (int __state) { ModTimer.Exit (723, __state); }
    public static void P724 (out int __state) { __state = ModTimer.Enter (); }
    public static void F724 (int __state) { ModTimer.Exit (724, __state); }
    public static void P725 (out int __state) { __state = ModTimer.Enter (); }
    public static void F725 (int __state) { ModTimer.Exit (725, __state); }
    public static void P726 (out int __state) { __state = ModTimer.Enter (); }
    public static void F726 (int __state) { ModTimer.Exit (726, __state); }
    public static void P727 (out int __state) { __state = ModTimer.Enter (); }
    public static void F727 (int __state) { ModTimer.Exit (727, __state); }
    public static void P728 (out int __state) { __state = ModTimer.Enter (); }
    public static void F728 (int __state) { ModTimer.Exit (728, __state); }
    public static void P729 (out int __state) { __state = ModTimer.Enter (); }
    public static void F729 (int __state) { ModTimer.Exit (729, __state); }
    public static void P730 (out int __state) { __state = ModTimer.Enter (); }
    public static void F730 (int __state) { ModTimer.Exit (730, __state); }
    public static void P731 (out int __state) { __state = ModTimer.Enter (); }
    public static void F731 (int __state) { ModTimer.Exit (731, __state); }
    public static void P732 (out int __state) { __state = ModTimer.Enter (); }
    public static void F732 (int __state) { ModTimer.Exit (732, __state); }
    public static void P733 (out int __state) { __state = ModTimer.Enter (); }
    public static void F733 (int __state) { ModTimer.Exit (733, __state); }
    public static void P734 (out int __state) { __state = ModTimer.Enter (); }
    public static void F734 (int __state) { ModTimer.Exit (734, __state); }
    public static void P735 (out int __state) { __state = ModTimer.Enter (); }
    public static void F735 (int __state) { ModTimer.Exit (735, __state); }
    public static void P736 (out int __state) { __state = ModTimer.Enter (); }
    public static void F736 (int __state) { ModTimer.Exit (736, __state); }
    public static void P737 (out int __state) { __state = ModTimer.Enter (); }
    public static void F737 (int __state) { ModTimer.Exit (737, __state); }
    public static void P738 (out int __state) { __state = ModTimer.Enter (); }
    public static void F738 (int __state) { ModTimer.Exit (738, __state); }
    public static void P739 (out int __state) { __state = ModTimer.Enter (); }
    public static void F739 (int __state) { ModTimer.Exit (739, __state); }
    public static void P740 (out int __state) { __state = ModTimer.Enter (); }
    public static void F740 (int __state) { ModTimer.Exit (740, __state); }
    public static void P741 (out int __state) { __state = ModTimer.Enter (); }
    public static void F741 (int __state) { ModTimer.Exit (741, __state); }
    public static void P742 (out int __state) { __state = ModTimer.Enter (); }
    public static void F742 (int __state) { ModTimer.Exit (742, __state); }
    public static void P743 (out int __state) { __state = ModTimer.Enter (); }
    public static void F743 (int __state) { ModTimer.Exit (743, __state); }
    public static void P744 (out int __state) { __state = ModTimer.Enter (); }
    public static void F744 (int __state) { ModTimer.Exit (744, __state); }
    public static void P745 (out int __state) { __state = ModTimer.Enter (); }
    public static void F745 (int __state) { ModTimer.Exit (745, __state); }
    public static void P746 (out int __state) { __state = ModTimer.Enter (); }
    public static void F746 (int __state) { ModTimer.Exit (746, __state); }
    public static void P747 (out int __state) { __state = ModTimer.Enter (); }
    public static void F747 (int __state) { ModTimer.Exit (747, __state); }
    public static void P748 (out int __state) { __state = ModTimer.Enter (); }
    public static void F748 (int __state) { ModTimer.Exit (748, __state); }
    public static void P749 (out int __state) { __state = ModTimer.Enter (); }
    public static void F749 (int __state) { ModTimer.Exit (749, __state); }
    public static void P750 (out int __state) { __state = ModTimer.Enter (); }
    public static void F750 (int __state) { ModTimer.Exit (750, __state); }
    public static void P751 (out int __state) { __state = ModTimer.Enter (); }
    public static void F751 (int __state) { ModTimer.Exit (751, __state); }
    public static void P752 (out int __state) { __state = ModTimer.Enter (); }
    public static void F752 (int __state) { ModTimer.Exit (752, __state); }
    public static void P753 (out int __state) { __state = ModTimer.Enter (); }
    public static void F753 (int __state) { ModTimer.Exit (753, __state); }
    public static void P754 (out int __state) { __state = ModTimer.Enter (); }
    public static void F754 (int __state) { ModTimer.Exit (754, __state); }
    public static void P755 (out int __state) { __state = ModTimer.Enter (); }
    public static void F755 (int __state) { ModTimer.Exit (755, __state); }
    public static void P756 (out int __state) { __state = ModTimer.Enter (); }
    public static void F756 (int __state) { ModTimer.Exit (756, __state); }
    public static void P757 (out int __state) { __state = ModTimer.Enter (); }
    public static void F757 (int __state) { ModTimer.Exit (757, __state); }
    public static void P758 (out int __state) { __state = ModTimer.Enter (); }
    public static void F758 (int __state) { ModTimer.Exit (758, __state); }
    public static void P759 (out int __state) { __state = ModTimer.Enter (); }
    public static void F759 (int __state) { ModTimer.Exit (759, __state); }
    public static void P760 (out int __state) { __state = ModTimer.Enter (); }
    public static void F760 (int __state) { ModTimer.Exit (760, __state); }
    public static void P761 (out int __state) { __state = ModTimer.Enter (); }
    public static void F761 (int __state) { ModTimer.Exit (761, __state); }
    public static void P762 (out int __state) { __state = ModTimer.Enter (); }
    public static void F762 (int __state) { ModTimer.Exit (762, __state); }
    public static void P763 (out int __state) { __state = ModTimer.Enter (); }
    public static void F763 (int __state) { ModTimer.Exit (763, __state); }
    public static void P764 (out int __state) { __state = ModTimer.Enter (); }
    public static void F764 (int __state) { ModTimer.Exit (764, __state); }
    public static void P765 (out int __state) { __state = ModTimer.Enter (); }
    public static void F765 (int __state) { ModTimer.Exit (765, __state); }
    public static void P766 (out int __state) { __state = ModTimer.Enter (); }
    public static void F766 (int __state) { ModTimer.Exit (766, __state); }
    /// <summary>
    /// P767 is the last slot of the third quarter: 3 × 1024 / 4 - 1 = 767. It behaves like every
    /// other P method.
    /// </summary>
    public static void P767 (out int __state) { __state = ModTimer.Enter (); }
    public static void F767 (int __state) { ModTimer.Exit (767, __state); }
    /// <summary>
    /// P768 opens the fourth and last quarter, 768 to 1023, where 768 = 3 × 1024 / 4. The index
    /// still reaches ModTimer only through the paired F768.
    /// </summary>
    public static void P768 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F768 passes 768. For any slot n the pattern is the same: F{n} passes the literal n and the
    /// value given to it, and nothing else.
    /// </summary>
    public static void F768 (int __state) { ModTimer.Exit (768, __state); }
    public static void P769 (out int __state) { __state = ModTimer.Enter (); }
    public static void F769 (int __state) { ModTimer.Exit (769, __state); }
    public static void P770 (out int __state) { __state = ModTimer.Enter (); }
    public static void F770 (int __state) { ModTimer.Exit (770, __state); }
    public static void P771 (out int __state) { __state = ModTimer.Enter (); }
    public static void F771 (int __state) { ModTimer.Exit (771, __state); }
    public static void P772 (out int __state) { __state = ModTimer.Enter (); }
    public static void F772 (int __state) { ModTimer.Exit (772, __state); }
    public static void P773 (out int __state) { __state = ModTimer.Enter (); }
    public static void F773 (int __state) { ModTimer.Exit (773, __state); }
    public static void P774 (out int __state) { __state = ModTimer.Enter (); }
    public static void F774 (int __state) { ModTimer.Exit (774, __state); }
    public static void P775 (out int __state) { __state = ModTimer.Enter (); }
    public static void F775 (int __state) { ModTimer.Exit (775, __state); }
    public static void P776 (out int __state) { __state = ModTimer.Enter (); }
    public static void F776 (int __state) { ModTimer.Exit (776, __state); }
    public static void P777 (out int __state) { __state = ModTimer.Enter (); }
    public static void F777 (int __state) { ModTimer.Exit (777, __state); }
    public static void P778 (out int __state) { __state = ModTimer.Enter (); }
    public static void F778 (int __state) { ModTimer.Exit (778, __state); }
    public static void P779 (out int __state) { __state = ModTimer.Enter (); }
    public static void F779 (int __state) { ModTimer.Exit (779, __state); }
    public static void P780 (out int __state) { __state = ModTimer.Enter (); }
    public static void F780 (int __state) { ModTimer.Exit (780, __state); }
    public static void P781 (out int __state) { __state = ModTimer.Enter (); }
    public static void F781 (int __state) { ModTimer.Exit (781, __state); }
    public static void P782 (out int __state) { __state = ModTimer.Enter (); }
    public static void F782 (int __state) { ModTimer.Exit (782, __state); }
    public static void P783 (out int __state) { __state = ModTimer.Enter (); }
    public static void F783 (int __state) { ModTimer.Exit (783, __state); }
    public static void P784 (out int __state) { __state = ModTimer.Enter (); }
    public static void F784 (int __state) { ModTimer.Exit (784, __state); }
    public static void P785 (out int __state) { __state = ModTimer.Enter (); }
    public static void F785 (int __state) { ModTimer.Exit (785, __state); }
    public static void P786 (out int __state) { __state = ModTimer.Enter (); }
    public static void F786 (int __state) { ModTimer.Exit (786, __state); }
    public static void P787 (out int __state) { __state = ModTimer.Enter (); }
    public static void F787 (int __state) { ModTimer.Exit (787, __state); }
    public static void P788 (out int __state) { __state = ModTimer.Enter (); }
    public static void F788 (int __state) { ModTimer.Exit (788, __state); }
    public static void P789 (out int __state) { __state = ModTimer.Enter (); }
    public static void F789 (int __state) { ModTimer.Exit (789, __state); }
    public static void P790 (out int __state) { __state = ModTimer.Enter (); }
    public static void F790 (int __state) { ModTimer.Exit (790, __state); }
    public static void P791 (out int __state) { __state = ModTimer.Enter (); }
    public static void F791 (int __state) { ModTimer.Exit (791, __state); }
    public static void P792 (out int __state) { __state = ModTimer.Enter (); }
    public static void F792 (int __state) { ModTimer.Exit (792, __state); }
    public static void P793 (out int __state) { __state = ModTimer.Enter (); }
    public static void F793 (int __state) { ModTimer.Exit (793, __state); }
    public static void P794 (out int __state) { __state = ModTimer.Enter (); }
    public static void F794 (int __state) { ModTimer.Exit (794, __state); }
    public static void P795 (out int __state) { __state = ModTimer.Enter (); }
    public static void F795 (int __state) { ModTimer.Exit (795, __state); }
    public static void P796 (out int __state) { __state = ModTimer.Enter (); }
    public static void F796 (int __state) { ModTimer.Exit (796, __state); }
    public static void P797 (out int __state) { __state = ModTimer.Enter (); }
    public static void F797 (int __state) { ModTimer.Exit (797, __state); }
    public static void P798 (out int __state) { __state = ModTimer.Enter (); }
    public static void F798 (int __state) { ModTimer.Exit (798, __state); }
    public static void P799 (out int __state) { __state = ModTimer.Enter (); }
    public static void F799 (int __state) { ModTimer.Exit (799, __state); }
    public static void P800 (out int __state) { __state = ModTimer.Enter (); }
    public static void F800 (int __state) { ModTimer.Exit (800, __state); }
    public static void P801 (out int __state) { __state = ModTimer.Enter (); }
    public static void F801 (int __state) { ModTimer.Exit (801, __state); }
    public static void P802 (out int __state) { __state = ModTimer.Enter (); }
    public static void F802 (int __state) { ModTimer.Exit (802, __state); }
    public static void P803 (out int __state) { __state = ModTimer.Enter (); }
    public static void F803 (int __state) { ModTimer.Exit (803, __state); }
    public static void P804 (out int __state) { __state = ModTimer.Enter (); }
    public static void F804 (int __state) { ModTimer.Exit (804, __state); }
    public static void P805 (out int __state) { __state = ModTimer.Enter (); }
    public static void F805 (int __state) { ModTimer.Exit (805, __state); }
    public static void P806 (out int __state) { __state = ModTimer.Enter (); }
    public static void F806 (int __state) { ModTimer.Exit (806, __state); }
    public static void P807 (out int __state) { __state = ModTimer.Enter (); }
    public static void F807 (int __state) { ModTimer.Exit (807, __state); }
    public static void P808 (out int __state) { __state = ModTimer.Enter (); }
    public static void F808 (int __state) { ModTimer.Exit (808, __state); }
    public static void P809 (out int __state) { __state = ModTimer.Enter (); }
    public static void F809 (int __state) { ModTimer.Exit (809, __state); }
    public static void P810 (out int __state) { __state = ModTimer.Enter (); }
    public static void F810 (int __state) { ModTimer.Exit (810, __state); }
    public static void P811 (out int __state) { __state = ModTimer.Enter (); }
    public static void F811 (int __state) { ModTimer.Exit (811, __state); }
    public static void P812 (out int __state) { __state = ModTimer.Enter (); }
    public static void F812 (int __state) { ModTimer.Exit (812, __state); }
    public static void P813 (out int __state) { __state = ModTimer.Enter (); }
    public static void F813 (int __state) { ModTimer.Exit (813, __state); }
    public static void P814 (out int __state) { __state = ModTimer.Enter (); }
    public static void F814 (int __state) { ModTimer.Exit (814, __state); }
    public static void P815 (out int __state) { __state = ModTimer.Enter (); }
    public static void F815 (int __state) { ModTimer.Exit (815, __state); }
    public static void P816 (out int __state) { __state = ModTimer.Enter (); }
    public static void F816 (int __state) { ModTimer.Exit (816, __state); }
    public static void P817 (out int __state) { __state = ModTimer.Enter (); }
    public static void F817 (int __state) { ModTimer.Exit (817, __state); }
    public static void P818 (out int __state) { __state = ModTimer.Enter (); }
    public static void F818 (int __state) { ModTimer.Exit (818, __state); }
    public static void P819 (out int __state) { __state = ModTimer.Enter (); }
    public static void F819 (int __state) { ModTimer.Exit (819, __state); }
    public static void P820 (out int __state) { __state = ModTimer.Enter (); }
    public static void F820 (int __state) { ModTimer.Exit (820, __state); }
    public static void P821 (out int __state) { __state = ModTimer.Enter (); }
    public static void F821 (int __state) { ModTimer.Exit (821, __state); }
    public static void P822 (out int __state) { __state = ModTimer.Enter (); }
    public static void F822 (int __state) { ModTimer.Exit (822, __state); }
    public static void P823 (out int __state) { __state = ModTimer.Enter (); }
    public static void F823 (int __state) { ModTimer.Exit (823, __state); }
    public static void P824 (out int __state) { __state = ModTimer.Enter (); }
    public static void F824 (int __state) { ModTimer.Exit (824, __state); }
    public static void P825 (out int __state) { __state = ModTimer.Enter (); }
    public static void F825 (int __state) { ModTimer.Exit (825, __state); }
    public static void P826 (out int __state) { __state = ModTimer.Enter (); }
    public static void F826 (int __state) { ModTimer.Exit (826, __state); }
    public static void P827 (out int __state) { __state = ModTimer.Enter (); }
    public static void F827 (int __state) { ModTimer.Exit (827, __state); }
    public static void P828 (out int __state) { __state = ModTimer.Enter (); }
    public static void F828 (int __state) { ModTimer.Exit (828, __state); }
    public static void P829 (out int __state) { __state = ModTimer.Enter (); }
    public static void F829 (int __state) { ModTimer.Exit (829, __state); }
    public static void P830 (out int __state) { __state = ModTimer.Enter (); }
    public static void F830 (int __state) { ModTimer.Exit (830, __state); }
    public static void P831 (out int __state) { __state = ModTimer.Enter (); }
    public static void F831 (int __state) { ModTimer.Exit (831, __state); }
    public static void P832 (out int __state) { __state = ModTimer.Enter (); }
    public static void F832 (int __state) { ModTimer.Exit (832, __state); }
    public static void P833 (out int __state) { __state = ModTimer.Enter (); }
    public static void F833 (int __state) { ModTimer.Exit (833, __state); }
    public static void P834 (out int __state) { __state = ModTimer.Enter (); }
    public static void F834 (int __state) { ModTimer.Exit (834, __state); }
    public static void P835 (out int __state) { __state = ModTimer.Enter (); }
    public static void F835 (int __state) { ModTimer.Exit (835, __state); }
    public static void P836 (out int __state) { __state = ModTimer.Enter (); }
    public static void F836 (int __state) { ModTimer.Exit (836, __state); }
    public static void P837 (out int __state) { __state = ModTimer.Enter (); }
    public static void F837 (int __state) { ModTimer.Exit (837, __state); }
    public static void P838 (out int __state) { __state = ModTimer.Enter (); }
    public static void F838 (int __state) { ModTimer.Exit (838, __state); }
    public static void P839 (out int __state) { __state = ModTimer.Enter (); }
    public static void F839 (int __state) { ModTimer.Exit (839, __state); }
    public static void P840 (out int __state) { __state = ModTimer.Enter (); }
    public static void F840 (int __state) { ModTimer.Exit (840, __state); }
    public static void P841 (out int __state) { __state = ModTimer.Enter (); }
    public static void F841 (int __state) { ModTimer.Exit (841, __state); }
    public static void P842 (out int __state) { __state = ModTimer.Enter (); }
    public static void F842 (int __state) { ModTimer.Exit (842, __state); }
    public static void P843 (out int __state) { __state = ModTimer.Enter (); }
    public static void F843 (int __state) { ModTimer.Exit (843, __state); }
    public static void P844 (out int __state) { __state = ModTimer.Enter (); }
    public static void F844 (int __state) { ModTimer.Exit (844, __state); }
    public static void P845 (out int __state) { __state = ModTimer.Enter (); }
    public static void F845 (int __state) { ModTimer.Exit (845, __state); }
    public static void P846 (out int __state) { __state = ModTimer.Enter (); }
    public static void F846 (int __state) { ModTimer.Exit (846, __state); }
    public static void P847 (out int __state) { __state = ModTimer.Enter (); }
    public static void F847 (int __state) { ModTimer.Exit (847, __state); }
    public static void P848 (out int __state) { __state = ModTimer.Enter (); }
    public static void F848 (int __state) { ModTimer.Exit (848, __state); }
    public static void P849 (out int __state) { __state = ModTimer.Enter (); }
    public static void F849 (int __state) { ModTimer.Exit (849, __state); }
    public static void P850 (out int __state) { __state = ModTimer.Enter (); }
    public static void F850 (int __state) { ModTimer.Exit (850, __state); }
    public static void P851 (out int __state) { __state = ModTimer.Enter (); }
    public static void F851 (int __state) { ModTimer.Exit (851, __state); }
    public static void P852 (out int __state) { __state = ModTimer.Enter (); }
    public static void F852 (int __state) { ModTimer.Exit (852, __state); }
    public static void P853 (out int __state) { __state = ModTimer.Enter (); }
    public static void F853 (int __state) { ModTimer.Exit (853, __state); }
    public static void P854 (out int __state) { __state = ModTimer.Enter (); }
    public static void F854 (int __state) { ModTimer.Exit (854, __state); }
    public static void P855 (out int __state) { __state = ModTimer.Enter (); }
    public static void F855 (int __state) { ModTimer.Exit (855, __state); }
    public static void P856 (out int __state) { __state = ModTimer.Enter (); }
    public static void F856 (int __state) { ModTimer.Exit (856, __state); }
    public static void P857 (out int __state) { __state = ModTimer.Enter (); }
    public static void F857 (int __state) { ModTimer.Exit (857, __state); }
    public static void P858 (out int __state) { __state = ModTimer.Enter (); }
    public static void F858 (int __state) { ModTimer.Exit (858, __state); }
    public static void P859 (out int __state) { __state = ModTimer.Enter (); }
    public static void F859 (int __state) { ModTimer.Exit (859, __state); }
    public static void P860 (out int __state) { __state = ModTimer.Enter (); }
    public static void F860 (int __state) { ModTimer.Exit (860, __state); }
    public static void P861 (out int __state) { __state = ModTimer.Enter (); }
    public static void F861 (int __state) { ModTimer.Exit (861, __state); }
    public static void P862 (out int __state) { __state = ModTimer.Enter (); }
    public static void F862 (int __state) { ModTimer.Exit (862, __state); }
    public static void P863 (out int __state) { __state = ModTimer.Enter (); }
    public static void F863 (int __state) { ModTimer.Exit (863, __state); }
    public static void P864 (out int __state) { __state = ModTimer.Enter (); }
    public static void F864 (int __state) { ModTimer.Exit (864, __state); }
    public static void P865 (out int __state) { __state = ModTimer.Enter (); }
    public static void F865 (int __state) { ModTimer.Exit (865, __state); }
    public static void P866 (out int __state) { __state = ModTimer.Enter (); }
    public static void F866 (int __state) { ModTimer.Exit (866, __state); }
    public static void P867 (out int __state) { __state = ModTimer.Enter (); }
    public static void F867 (int __state) { ModTimer.Exit (867, __state); }
    public static void P868 (out int __state) { __state = ModTimer.Enter (); }
    public static void F868 (int __state) { ModTimer.Exit (868, __state); }
    public static void P869 (out int __state) { __state = ModTimer.Enter (); }
    public static void F869 (int __state) { ModTimer.Exit (869, __state); }
    public static void P870 (out int __state) { __state = ModTimer.Enter (); }
    public static void F870 (int __state) { ModTimer.Exit (870, __state); }
    public static void P871 (out int __state) { __state = ModTimer.Enter (); }
    public static void F871 (int __state) { ModTimer.Exit (871, __state); }
    public static void P872 (out int __state) { __state = ModTimer.Enter (); }
    public static void F872 (int __state) { ModTimer.Exit (872, __state); }
    public static void P873 (out int __state) { __state = ModTimer.Enter (); }
    public static void F873 (int __state) { ModTimer.Exit (873, __state); }
    public static void P874 (out int __state) { __state = ModTimer.Enter (); }
    public static void F874 (int __state) { ModTimer.Exit (874, __state); }
    public static void P875 (out int __state) { __state = ModTimer.Enter (); }
    public static void F875 (int __state) { ModTimer.Exit (875, __state); }
    public static void P876 (out int __state) { __state = ModTimer.Enter (); }
    public static void F876 (int __state) { ModTimer.Exit (876, __state); }
    public static void P877 (out int __state) { __state = ModTimer.Enter (); }
    public static void F877 (int __state) { ModTimer.Exit (877, __state); }
    public static void P878 (out int __state) { __state = ModTimer.Enter (); }
    public static void F878 (int __state) { ModTimer.Exit (878, __state); }
    public static void P879 (out int __state) { __state = ModTimer.Enter (); }
    public static void F879 (int __state) { ModTimer.Exit (879, __state); }
    public static void P880 (out int __state) { __state = ModTimer.Enter (); }
    public static void F880 (int __state) { ModTimer.Exit (880, __state); }
    public static void P881 (out int __state) { __state = ModTimer.Enter (); }
    public static void F881 (int __state) { ModTimer.Exit (881, __state); }
    public static void P882 (out int __state) { __state = ModTimer.Enter (); }
    public static void F882 (int __state) { ModTimer.Exit (882, __state); }
    public static void P883 (out int __state) { __state = ModTimer.Enter (); }
    public static void F883 (int __state) { ModTimer.Exit (883, __state); }
    public static void P884 (out int __state) { __state = ModTimer.Enter (); }
    public static void F884 (int __state) { ModTimer.Exit (884, __state); }
    public static void P885 (out int __state) { __state = ModTimer.Enter (); }
    public static void F885 (int __state) { ModTimer.Exit (885, __state); }
    public static void P886 (out int __state) { __state = ModTimer.Enter (); }
    public static void F886 (int __state) { ModTimer.Exit (886, __state); }
    public static void P887 (out int __state) { __state = ModTimer.Enter (); }
    public static void F887 (int __state) { ModTimer.Exit (887, __state); }
    public static void P888 (out int __state) { __state = ModTimer.Enter (); }
    public static void F888 (int __state) { ModTimer.Exit (888, __state); }
    public static void P889 (out int __state) { __state = ModTimer.Enter (); }
    public static void F889 (int __state) { ModTimer.Exit (889, __state); }
    public static void P890 (out int __state) { __state = ModTimer.Enter (); }
    public static void F890 (int __state) { ModTimer.Exit (890, __state); }
    public static void P891 (out int __state) { __state = ModTimer.Enter (); }
    public static void F891 (int __state) { ModTimer.Exit (891, __state); }
    public static void P892 (out int __state) { __state = ModTimer.Enter (); }
    public static void F892 (int __state) { ModTimer.Exit (892, __state); }
    public static void P893 (out int __state) { __state = ModTimer.Enter (); }
    public static void F893 (int __state) { ModTimer.Exit (893, __state); }
    public static void P894 (out int __state) { __state = ModTimer.Enter (); }
    public static void F894 (int __state) { ModTimer.Exit (894, __state); }
    public static void P895 (out int __state) { __state = ModTimer.Enter (); }
    public static void F895 (int __state) { ModTimer.Exit (895, __state); }
    /// <summary>
    /// P896 opens slot 896, which is 1024 - 128 and so the start of the last eighth of the range.
    /// Using many slots at once costs no state in Slots, because each open slot's value lives with
    /// its caller.
    /// </summary>
    public static void P896 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F896 passes 896 with the kept value. There is no shared counter in this class, so the order
    /// in which different slots close does not matter to the code here.
    /// </summary>
    public static void F896 (int __state) { ModTimer.Exit (896, __state); }
    public static void P897 (out int __state) { __state = ModTimer.Enter (); }
    public static void F897 (int __state) { ModTimer.Exit (897, __state); }
    public static void P898 (out int __state) { __state = ModTimer.Enter (); }
    public static void F898 (int __state) { ModTimer.Exit (898, __state); }
    public static void P899 (out int __state) { __state = ModTimer.Enter (); }
    public static void F899 (int __state) { ModTimer.Exit (899, __state); }
    public static void P900 (out int __state) { __state = ModTimer.Enter (); }
    public static void F900 (int __state) { ModTimer.Exit (900, __state); }
    public static void P901 (out int __state) { __state = ModTimer.Enter (); }
    public static void F901 (int __state) { ModTimer.Exit (901, __state); }
    public static void P902 (out int __state) { __state = ModTimer.Enter (); }
    public static void F902 (int __state) { ModTimer.Exit (902, __state); }
    public static void P903 (out int __state) { __state = ModTimer.Enter (); }
    public static void F903 (int __state) { ModTimer.Exit (903, __state); }
    public static void P904 (out int __state) { __state = ModTimer.Enter (); }
    public static void F904 (int __state) { ModTimer.Exit (904, __state); }
    public static void P905 (out int __state) { __state = ModTimer.Enter (); }
    public static void F905 (int __state) { ModTimer.Exit (905, __state); }
    public static void P906 (out int __state) { __state = ModTimer.Enter (); }
    public static void F906 (int __state) { ModTimer.Exit (906, __state); }
    public static void P907 (out int __state) { __state = ModTimer.Enter (); }
    public static void F907 (int __state) { ModTimer.Exit (907, __state); }
    public static void P908 (out int __state) { __state = ModTimer.Enter (); }
    public static void F908 (int __state) { ModTimer.Exit (908, __state); }
    public static void P909 (out int __state) { __state = ModTimer.Enter (); }
    public static void F909 (int __state) { ModTimer.Exit (909, __state); }
    public static void P910 (out int __state) { __state = ModTimer.Enter (); }
    public static void F910 (int __state) { ModTimer.Exit (910, __state); }
    public static void P911 (out int __state) { __state = ModTimer.Enter (); }
    public static void F911 (int __state) { ModTimer.Exit (911, __state); }
    public static void P912 (out int __state) { __state = ModTimer.Enter (); }
    public static void F912 (int __state) { ModTimer.Exit (912, __state); }
    public static void P913 (out int __state) { __state = ModTimer.Enter (); }
    public static void F913 (int __state) { ModTimer.Exit (913, __state); }
    public static void P914 (out int __state) { __state = ModTimer.Enter (); }
    public static void F914 (int __state) { ModTimer.Exit (914, __state); }
    public static void P915 (out int __state) { __state = ModTimer.Enter (); }
    public static void F915 (int __state) { ModTimer.Exit (915, __state); }
    public static void P916 (out int __state) { __state = ModTimer.Enter (); }
    public static void F916 (int __state) { ModTimer.Exit (916, __state); }
    public static void P917 (out int __state) { __state = ModTimer.Enter (); }
    public static void F917 (int __state) { ModTimer.Exit (917, __state); }
    public static void P918 (out int __state) { __state = ModTimer.Enter (); }
    public static void F918 (int __state) { ModTimer.Exit (918, __state); }
    public static void P919 (out int __state) { __state = ModTimer.Enter (); }
    public static void F919 (int __state) { ModTimer.Exit (919, __state); }
    public static void P920 (out int __state) { __state = ModTimer.Enter (); }
    public static void F920 (int __state) { ModTimer.Exit (920, __state); }
    public static void P921 (out int __state) { __state = ModTimer.Enter (); }
    public static void F921 (int __state) { ModTimer.Exit (921, __state); }
    public static void P922 (out int __state) { __state = ModTimer.Enter (); }
    public static void F922 (int __state) { ModTimer.Exit (922, __state); }
    public static void P923 (out int __state) { __state = ModTimer.Enter (); }
    public static void F923 (int __state) { ModTimer.Exit (923, __state); }
    public static void P924 (out int __state) { __state = ModTimer.Enter (); }
    public static void F924 (int __state) { ModTimer.Exit (924, __state); }
    public static void P925 (out int __state) { __state = ModTimer.Enter (); }
    public static void F925 (int __state) { ModTimer.Exit (925, __state); }
    public static void P926 (out int __state) { __state = ModTimer.Enter (); }
    public static void F926 (int __state) { ModTimer.Exit (926, __state); }
    public static void P927 (out int __state) { __state = ModTimer.Enter (); }
    public static void F927 (int __state) { ModTimer.Exit (927, __state); }
    public static void P928 (out int __state) { __state = ModTimer.Enter (); }
    public static void F928 (int __state) { ModTimer.Exit (928, __state); }
    public static void P929 (out int __state) { __state = ModTimer.Enter (); }
    public static void F929 (int __state) { ModTimer.Exit (929, __state); }
    public static void P930 (out int __state) { __state = ModTimer.Enter (); }
    public static void F930 (int __state) { ModTimer.Exit (930, __state); }
    public static void P931 (out int __state) { __state = ModTimer.Enter (); }
    public static void F931 (int __state) { ModTimer.Exit (931, __state); }
    public static void P932 (out int __state) { __state = ModTimer.Enter (); }
    public static void F932 (int __state) { ModTimer.Exit (932, __state); }
    public static void P933 (out int __state) { __state = ModTimer.Enter (); }
    public static void F933 (int __state) { ModTimer.Exit (933, __state); }
    public static void P934 (out int __state) { __state = ModTimer.Enter (); }
    public static void F934 (int __state) { ModTimer.Exit (934, __state); }
    public static void P935 (out int __state) { __state = ModTimer.Enter (); }
    public static void F935 (int __state) { ModTimer.Exit (935, __state); }
    public static void P936 (out int __state) { __state = ModTimer.Enter (); }
    public static void F936 (int __state) { ModTimer.Exit (936, __state); }
    public static void P937 (out int __state) { __state = ModTimer.Enter (); }
    public static void F937 (int __state) { ModTimer.Exit (937, __state); }
    public static void P938 (out int __state) { __state = ModTimer.Enter (); }
    public static void F938 (int __state) { ModTimer.Exit (938, __state); }
    public static void P939 (out int __state) { __state = ModTimer.Enter (); }
    public static void F939 (int __state) { ModTimer.Exit (939, __state); }
    public static void P940 (out int __state) { __state = ModTimer.Enter (); }
    public static void F940 (int __state) { ModTimer.Exit (940, __state); }
    public static void P941 (out int __state) { __state = ModTimer.Enter (); }
    public static void F941 (int __state) { ModTimer.Exit (941, __state); }
    public static void P942 (out int __state) { __state = ModTimer.Enter (); }
    public static void F942 (int __state) { ModTimer.Exit (942, __state); }
    public static void P943 (out int __state) { __state = ModTimer.Enter (); }
    public static void F943 (int __state) { ModTimer.Exit (943, __state); }
    public static void P944 (out int __state) { __state = ModTimer.Enter (); }
    public static void F944 (int __state) { ModTimer.Exit (944, __state); }
    public static void P945 (out int __state) { __state = ModTimer.Enter (); }
    public static void F945 (int __state) { ModTimer.Exit (945, __state); }
    public static void P946 (out int __state) { __state = ModTimer.Enter (); }
    public static void F946 (int __state) { ModTimer.Exit (946, __state); }
    public static void P947 (out int __state) { __state = ModTimer.Enter (); }
    public static void F947 (int __state) { ModTimer.Exit (947, __state); }
    public static void P948 (out int __state) { __state = ModTimer.Enter (); }
    public static void F948 (int __state) { ModTimer.Exit (948, __state); }
    public static void P949 (out int __state) { __state = ModTimer.Enter (); }
    public static void F949 (int __state) { ModTimer.Exit (949, __state); }
    public static void P950 (out int __state) { __state = ModTimer.Enter (); }
    public static void F950 (int __state) { ModTimer.Exit (950, __state); }
    public static void P951 (out int __state) { __state = ModTimer.Enter (); }
    public static void F951 (int __state) { ModTimer.Exit (951, __state); }
    public static void P952 (out int __state) { __state = ModTimer.Enter (); }
    public static void F952 (int __state) { ModTimer.Exit (952, __state); }
    public static void P953 (out int __state) { __state = ModTimer.Enter (); }
    public static void F953 (int __state) { ModTimer.Exit (953, __state); }
    public static void P954 (out int __state) { __state = ModTimer.Enter (); }
    public static void F954 (int __state) { ModTimer.Exit (954, __state); }
    public static void P955 (out int __state) { __state = ModTimer.Enter (); }
    public static void F955 (int __state) { ModTimer.Exit (955, __state); }
    public static void P956 (out int __state) { __state = ModTimer.Enter (); }
    public static void F956 (int __state) { ModTimer.Exit (956, __state); }
    public static void P957 (out int __state) { __state = ModTimer.Enter (); }
    public static void F957 (int __state) { ModTimer.Exit (957, __state); }
    public static void P958 (out int __state) { __state = ModTimer.Enter (); }
    public static void F958 (int __state) { ModTimer.Exit (958, __state); }
    public static void P959 (out int __state) { __state = ModTimer.Enter (); }
    public static void F959 (int __state) { ModTimer.Exit (959, __state); }
    public static void P960 (out int __state) { __state = ModTimer.Enter (); }
    public static void F960 (int __state) { ModTimer.Exit (960, __state); }
    public static void P961 (out int __state) { __state = ModTimer.Enter (); }
    public static void F961 (int __state) { ModTimer.Exit (961, __state); }
    public static void P962 (out int __state) { __state = ModTimer.Enter (); }
    public static void F962 (int __state) { ModTimer.Exit (962, __state); }
    public static void P963 (out int __state) { __state = ModTimer.Enter (); }
    public static void F963 (int __state) { ModTimer.Exit (963, __state); }
    public static void P964 (out int __state) { __state = ModTimer.Enter (); }
    public static void F964 (int __state) { ModTimer.Exit (964, __state); }
    public static void P965 (out int __state) { __state = ModTimer.Enter (); }
    public static void F965 (int __state) { ModTimer.Exit (965, __state); }
    public static void P966 (out int __state) { __state = ModTimer.Enter (); }
    public static void F966 (int __state) { ModTimer.Exit (966, __state); }
    public static void P967 (out int __state) { __state = ModTimer.Enter (); }
    public static void F967 (int __state) { ModTimer.Exit (967, __state); }
    public static void P968 (out int __state) { __state = ModTimer.Enter (); }
    public static void F968 (int __state) { ModTimer.Exit (968, __state); }
    public static void P969 (out int __state) { __state = ModTimer.Enter (); }
    public static void F969 (int __state) { ModTimer.Exit (969, __state); }
    public static void P970 (out int __state) { __state = ModTimer.Enter (); }
    public static void F970 (int __state) { ModTimer.Exit (970, __state); }
    public static void P971 (out int __state) { __state = ModTimer.Enter (); }
    public static void F971 (int __state) { ModTimer.Exit (971, __state); }
    public static void P972 (out int __state) { __state = ModTimer.Enter (); }
    public static void F972 (int __state) { ModTimer.Exit (972, __state); }
    public static void P973 (out int __state) { __state = ModTimer.Enter (); }
    public static void F973 (int __state) { ModTimer.Exit (973, __state); }
    public static void P974 (out int __state) { __state = ModTimer.Enter (); }
    public static void F974 (int __state) { ModTimer.Exit (974, __state); }
    public static void P975 (out int __state) { __state = ModTimer.Enter (); }
    public static void F975 (int __state) { ModTimer.Exit (975, __state); }
    public static void P976 (out int __state) { __state = ModTimer.Enter (); }
    public static void F976 (int __state) { ModTimer.Exit (976, __state); }
    public static void P977 (out int __state) { __state = ModTimer.Enter (); }
    public static void F977 (int __state) { ModTimer.Exit (977, __state); }
    public static void P978 (out int __state) { __state = ModTimer.Enter (); }
    public static void F978 (int __state) { ModTimer.Exit (978, __state); }
    public static void P979 (out int __state) { __state = ModTimer.Enter (); }
    public static void F979 (int __state) { ModTimer.Exit (979, __state); }
    public static void P980 (out int __state) { __state = ModTimer.Enter (); }
    public static void F980 (int __state) { ModTimer.Exit (980, __state); }
    public static void P981 (out int __state) { __state = ModTimer.Enter (); }
    public static void F981 (int __state) { ModTimer.Exit (981, __state); }
    public static void P982 (out int __state) { __state = ModTimer.Enter (); }
    public static void F982 (int __state) { ModTimer.Exit (982, __state); }
    public static void P983 (out int __state) { __state = ModTimer.Enter (); }
    public static void F983 (int __state) { ModTimer.Exit (983, __state); }
    public static void P984 (out int __state) { __state = ModTimer.Enter (); }
    public static void F984 (int __state) { ModTimer.Exit (984, __state); }
    public static void P985 (out int __state) { __state = ModTimer.Enter (); }
    public static void F985 (int __state) { ModTimer.Exit (985, __state); }
    public static void P986 (out int __state) { __state = ModTimer.Enter (); }
    public static void F986 (int __state) { ModTimer.Exit (986, __state); }
    public static void P987 (out int __state) { __state = ModTimer.Enter (); }
    public static void F987 (int __state) { ModTimer.Exit (987, __state); }
    public static void P988 (out int __state) { __state = ModTimer.Enter (); }
    public static void F988 (int __state) { ModTimer.Exit (988, __state); }
    public static void P989 (out int __state) { __state = ModTimer.Enter (); }
    public static void F989 (int __state) { ModTimer.Exit (989, __state); }
    public static void P990 (out int __state) { __state = ModTimer.Enter (); }
    public static void F990 (int __state) { ModTimer.Exit (990, __state); }
    public static void P991 (out int __state) { __state = ModTimer.Enter (); }
    public static void F991 (int __state) { ModTimer.Exit (991, __state); }
    public static void P992 (out int __state) { __state = ModTimer.Enter (); }
    public static void F992 (int __state) { ModTimer.Exit (992, __state); }
    public static void P993 (out int __state) { __state = ModTimer.Enter (); }
    public static void F993 (int __state) { ModTimer.Exit (993, __state); }
    public static void P994 (out int __state) { __state = ModTimer.Enter (); }
    public static void F994 (int __state) { ModTimer.Exit (994, __state); }
    public static void P995 (out int __state) { __state = ModTimer.Enter (); }
    public static void F995 (int __state) { ModTimer.Exit (995, __state); }
    public static void P996 (out int __state) { __state = ModTimer.Enter (); }
    public static void F996 (int __state) { ModTimer.Exit (996, __state); }
    public static void P997 (out int __state) { __state = ModTimer.Enter (); }
    public static void F997 (int __state) { ModTimer.Exit (997, __state); }
    public static void P998 (out int __state) { __state = ModTimer.Enter (); }
    public static void F998 (int __state) { ModTimer.Exit (998, __state); }
    public static void P999 (out int __state) { __state = ModTimer.Enter (); }
    public static void F999 (int __state) { ModTimer.Exit (999, __state); }
    public static void P1000 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1000 (int __state) { ModTimer.Exit (1000, __state); }
    public static void P1001 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1001 (int __state) { ModTimer.Exit (1001, __state); }
    public static void P1002 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1002 (int __state) { ModTimer.Exit (1002, __state); }
    public static void P1003 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1003 (int __state) { ModTimer.Exit (1003, __state); }
    public static void P1004 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1004 (int __state) { ModTimer.Exit (1004, __state); }
    public static void P1005 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1005 (int __state) { ModTimer.Exit (1005, __state); }
    public static void P1006 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1006 (int __state) { ModTimer.Exit (1006, __state); }
    public static void P1007 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1007 (int __state) { ModTimer.Exit (1007, __state); }
    public static void P1008 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1008 (int __state) { ModTimer.Exit (1008, __state); }
    public static void P1009 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1009 (int __state) { ModTimer.Exit (1009, __state); }
    public static void P1010 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1010 (int __state) { ModTimer.Exit (1010, __state); }
    public static void P1011 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1011 (int __state) { ModTimer.Exit (1011, __state); }
    public static void P1012 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1012 (int __state) { ModTimer.Exit (1012, __state); }
    public static void P1013 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1013 (int __state) { ModTimer.Exit (1013, __state); }
    public static void P1014 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1014 (int __state) { ModTimer.Exit (1014, __state); }
    public static void P1015 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1015 (int __state) { ModTimer.Exit (1015, __state); }
    public static void P1016 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1016 (int __state) { ModTimer.Exit (1016, __state); }
    public static void P1017 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1017 (int __state) { ModTimer.Exit (1017, __state); }
    public static void P1018 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1018 (int __state) { ModTimer.Exit (1018, __state); }
    public static void P1019 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1019 (int __state) { ModTimer.Exit (1019, __state); }
    public static void P1020 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1020 (int __state) { ModTimer.Exit (1020, __state); }
    public static void P1021 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1021 (int __state) { ModTimer.Exit (1021, __state); }
    public static void P1022 (out int __state) { __state = ModTimer.Enter (); }
    public static void F1022 (int __state) { ModTimer.Exit (1022, __state); }
    /// <summary>
    /// P1023 is the last P method and opens the highest index, Count - 1 = 1023. There is no P1024
    /// or higher, so Count slots is the hard limit of this class.
    /// </summary>
    public static void P1023 (out int __state) { __state = ModTimer.Enter (); }
    /// <summary>
    /// F1023 passes 1023, the highest slot number any method here can send to ModTimer.Exit. Every
    /// index sent to Exit from this class is therefore between 0 and 1023, inside the range that
    /// Count describes.
    /// </summary>
    public static void F1023 (int __state) { ModTimer.Exit (1023, __state); }
  }
}
