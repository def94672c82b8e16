/*
 * Builds a CalloutShape for a given HandleKind by comparing the kind's integer value against a
 * long first-match chain of numbers read from ValueTable. Each matching branch reads its own dash
 * flag, fill flag and one offset (OffsetX or OffsetY) from keys just after its comparison key. It
 * then calls a branch-specific mix of the page registrations, RegisterFrame, RegisterExtraFrame
 * and AddReading. AddReading turns a fixed block of ValueTable entries and resolved resource
 * strings into a Reading inserted into Frames. A kind that matches no branch still yields a shape,
 * with only Kind set.
 */
namespace Layout
{
    internal partial class CalloutShape
    {
        /// <summary>
        /// Returns a new shape whose settings depend on which comparison value the kind's integer
        /// equals. The chain is tested top to bottom and the first equal value wins, so if two
        /// comparison keys held the same number, the later branch would never run. Comparison
        /// values are fetched again on every call, one ValueTable.Get per branch tested, until a
        /// match is found.
        /// </summary>
        public static CalloutShape Create(HandleKind kind)
        {
            // A fresh shape is built on every call, so nothing set by one call's branch carries
            // over into the next call's shape.
            CalloutShape shape = new CalloutShape();

            // Kind is stored before the cast below, so the branch test reads back the stored
            // value. Every path, including the one where nothing matches, returns a shape carrying
            // this kind.
            shape.Kind = kind;
            // Casting to int lets the enum be compared with plain integers from ValueTable rather
            // than with named enum members.
            int value = (int)shape.Kind;
            // Only this first test uses a literal. Every later test compares with a number fetched
            // from ValueTable, so which kind reaches which branch is decided by that table's
            // contents.
            if (value == 0)
            {
                // Any nonzero integer counts as true for IsDashed and IsFilled; a stored 2 or -1
                // both give true, and only 0 gives false.
                shape.IsDashed = ValueTable.Get(10144) != 0;
                // The offset is read with GetDouble, and the fill flag's key skips 8 units past it
                // (10148 to 10156), unlike the 4-unit steps between integer flags.
                shape.OffsetX = ValueTable.GetDouble(10148);
                shape.IsFilled = ValueTable.Get(10156) != 0;
                // The zero kind registers only the second page. The next branch adds the third
                // page and a frame on top of that.
                shape.RegisterSecondPage();
            }
            else if (value == ValueTable.Get(10160))
            {
                // Keys in this branch sit at fixed distances from its comparison key 10160: the
                // dash flag at +4, the double at +8, the fill flag at +16, and the next branch's
                // comparison key at +20 (10180). Most branches below keep this 20-key spacing
                // unless extra values are read.
                shape.IsDashed = ValueTable.Get(10164) != 0;
                shape.OffsetX = ValueTable.GetDouble(10168);
                shape.IsFilled = ValueTable.Get(10176) != 0;
                // Wherever both appear, RegisterThirdPage is immediately followed by
                // RegisterFrame, and RegisterSecondPage, when present, comes before them.
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(10180))
            {
                // Same as the previous branch minus RegisterSecondPage. Branches repeat in groups
                // of three: second page only; second page plus third page and frame; third page
                // and frame only.
                shape.IsDashed = ValueTable.Get(10184) != 0;
                shape.OffsetX = ValueTable.GetDouble(10188);
                shape.IsFilled = ValueTable.Get(10196) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(10200))
            {
                // The cycle restarts here with the second page only, reading its settings from the
                // 10200 block.
                shape.IsDashed = ValueTable.Get(10204) != 0;
                shape.OffsetX = ValueTable.GetDouble(10208);
                shape.IsFilled = ValueTable.Get(10216) != 0;
                shape.RegisterSecondPage();
            }
            else if (value == ValueTable.Get(10220))
            {
                shape.IsDashed = ValueTable.Get(10224) != 0;
                shape.OffsetX = ValueTable.GetDouble(10228);
                shape.IsFilled = ValueTable.Get(10236) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(10240))
            {
                // Third page and frame without the second page, closing this three-branch group.
                shape.IsDashed = ValueTable.Get(10244) != 0;
                shape.OffsetX = ValueTable.GetDouble(10248);
                shape.IsFilled = ValueTable.Get(10256) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(10260))
            {
                shape.IsDashed = ValueTable.Get(10264) != 0;
                shape.OffsetX = ValueTable.GetDouble(10268);
                shape.IsFilled = ValueTable.Get(10276) != 0;
                shape.RegisterSecondPage();
                // RegisterExtraFrame is added on top of the second page. In every branch that has
                // it, it is the last register call.
                shape.RegisterExtraFrame();
            }
            else if (value == ValueTable.Get(10280))
            {
                shape.IsDashed = ValueTable.Get(10284) != 0;
                shape.OffsetX = ValueTable.GetDouble(10288);
                shape.IsFilled = ValueTable.Get(10296) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                // This branch has the fullest register set in the OffsetX layout: second page,
                // third page with frame, then the extra frame.
                shape.RegisterExtraFrame();
            }
            else if (value == ValueTable.Get(10300))
            {
                shape.IsDashed = ValueTable.Get(10304) != 0;
                shape.OffsetX = ValueTable.GetDouble(10308);
                shape.IsFilled = ValueTable.Get(10316) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.RegisterExtraFrame();
            }
            else if (value == ValueTable.Get(10320))
            {
                // The read order changes here: IsFilled is read at +8, and a double at +12 goes to
                // OffsetY instead of OffsetX. Each branch sets exactly one of the two offsets. The
                // next comparison key is still at +20 (10340).
                shape.IsDashed = ValueTable.Get(10324) != 0;
                shape.IsFilled = ValueTable.Get(10328) != 0;
                shape.OffsetY = ValueTable.GetDouble(10332);
                shape.RegisterSecondPage();
            }
            else if (value == ValueTable.Get(10340))
            {
                shape.IsDashed = ValueTable.Get(10344) != 0;
                shape.IsFilled = ValueTable.Get(10348) != 0;
                shape.OffsetY = ValueTable.GetDouble(10352);
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(10360))
            {
                shape.IsDashed = ValueTable.Get(10364) != 0;
                shape.IsFilled = ValueTable.Get(10368) != 0;
                shape.OffsetY = ValueTable.GetDouble(10372);
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(10380))
            {
                shape.IsDashed = ValueTable.Get(10384) != 0;
                shape.IsFilled = ValueTable.Get(10388) != 0;
                shape.OffsetY = ValueTable.GetDouble(10392);
                shape.RegisterSecondPage();
                // Extra frame with the second page, now in the OffsetY layout, mirroring the
                // OffsetX group above.
                shape.RegisterExtraFrame();
            }
            else if (value == ValueTable.Get(10400))
            {
                shape.IsDashed = ValueTable.Get(10404) != 0;
                shape.IsFilled = ValueTable.Get(10408) != 0;
                shape.OffsetY = ValueTable.GetDouble(10412);
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.RegisterExtraFrame();
            }
            else if (value == ValueTable.Get(10420))
            {
                shape.IsDashed = ValueTable.Get(10424) != 0;
                shape.IsFilled = ValueTable.Get(10428) != 0;
                shape.OffsetY = ValueTable.GetDouble(10432);
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                // This is the last branch of the extra-frame group. The branches after it add
                // readings instead.
                shape.RegisterExtraFrame();
            }
            else if (value == ValueTable.Get(10440))
            {
                shape.IsDashed = ValueTable.Get(10444) != 0;
                shape.IsFilled = ValueTable.Get(10448) != 0;
                shape.OffsetY = ValueTable.GetDouble(10452);
                shape.RegisterSecondPage();
                // AddReading uses keys after the offset. Its valueKey 10460 is the comparison key
                // 10440 plus 20, and it reads 10460, 10468, 10476 and 10484. The next comparison
                // key therefore moves out to 10488 rather than 10460.
                shape.AddReading(23098, 10460, 23155);
            }
            else if (value == ValueTable.Get(10488))
            {
                shape.IsDashed = ValueTable.Get(10492) != 0;
                shape.IsFilled = ValueTable.Get(10496) != 0;
                shape.OffsetY = ValueTable.GetDouble(10500);
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                // As in every branch with readings, AddReading runs only after all of the branch's
                // register calls.
                shape.AddReading(23098, 10508, 23155);
            }
            else if (value == ValueTable.Get(10536))
            {
                shape.IsDashed = ValueTable.Get(10540) != 0;
                shape.IsFilled = ValueTable.Get(10544) != 0;
                shape.OffsetY = ValueTable.GetDouble(10548);
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                // Same name and label keys as the two branches above. The branches differ only in
                // the value block read (10556 here) and in which pages and frame are registered.
                shape.AddReading(23098, 10556, 23155);
            }
            else if (value == ValueTable.Get(10584))
            {
                shape.IsDashed = ValueTable.Get(10588) != 0;
                shape.IsFilled = ValueTable.Get(10592) != 0;
                shape.OffsetY = ValueTable.GetDouble(10596);
                shape.RegisterSecondPage();
                // Second-page-only branch again, with its reading block at 10604, 20 keys past its
                // comparison key 10584.
                shape.AddReading(23098, 10604, 23155);
            }
            else if (value == ValueTable.Get(10632))
            {
                shape.IsDashed = ValueTable.Get(10636) != 0;
                shape.IsFilled = ValueTable.Get(10640) != 0;
                shape.OffsetY = ValueTable.GetDouble(10644);
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23098, 10652, 23155);
            }
            else if (value == ValueTable.Get(10680))
            {
                shape.IsDashed = ValueTable.Get(10684) != 0;
                shape.IsFilled = ValueTable.Get(10688) != 0;
                shape.OffsetY = ValueTable.GetDouble(10692);
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                // The block at 10700 is followed by the next comparison key at 10728, again 28
                // keys for one reading.
                shape.AddReading(23098, 10700, 23155);
            }
            else if (value == ValueTable.Get(10728))
            {
                shape.IsDashed = ValueTable.Get(10732) != 0;
                shape.IsFilled = ValueTable.Get(10736) != 0;
                shape.OffsetY = ValueTable.GetDouble(10740);
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                // Two readings in one branch. The first block starts at 10748 (comparison key
                // 10728 plus 20) and the second at 10776, exactly 28 keys later, the size of one
                // reading's block of three doubles and a flag. The next comparison key, 10804,
                // follows 28 keys after that.
                shape.AddReading(23178, 10748, 23247);
                // The second call reuses the name and label keys of the single-reading branches
                // above. The first call adds a reading under a different name key and label key.
                shape.AddReading(23098, 10776, 23155);
            }
            else if (value == ValueTable.Get(10804))
            {
                shape.IsDashed = ValueTable.Get(10808) != 0;
                shape.IsFilled = ValueTable.Get(10812) != 0;
                shape.OffsetY = ValueTable.GetDouble(10816);
                shape.RegisterSecondPage();
                // Same pair of readings as the previous branch but with the second page instead of
                // third page and frame, reading from blocks 10824 and 10852.
                shape.AddReading(23178, 10824, 23247);
                shape.AddReading(23098, 10852, 23155);
            }
            else if (value == ValueTable.Get(10880))
            {
                shape.IsDashed = ValueTable.Get(10884) != 0;
                shape.IsFilled = ValueTable.Get(10888) != 0;
                shape.OffsetY = ValueTable.GetDouble(10892);
                // This group repeats the OffsetY layout and register cycle of the group starting
                // at 10320, without readings or extra frames.
                shape.RegisterSecondPage();
            }
            else if (value == ValueTable.Get(10900))
            {
                shape.IsDashed = ValueTable.Get(10904) != 0;
                shape.IsFilled = ValueTable.Get(10908) != 0;
                shape.OffsetY = ValueTable.GetDouble(10912);
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(10920))
            {
                shape.IsDashed = ValueTable.Get(10924) != 0;
                shape.IsFilled = ValueTable.Get(10928) != 0;
                shape.OffsetY = ValueTable.GetDouble(10932);
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(10940))
            {
                // Back to the OffsetX read order (dash flag, double, fill flag) for a plain
                // three-branch group.
                shape.IsDashed = ValueTable.Get(10944) != 0;
                shape.OffsetX = ValueTable.GetDouble(10948);
                shape.IsFilled = ValueTable.Get(10956) != 0;
                shape.RegisterSecondPage();
            }
            else if (value == ValueTable.Get(10960))
            {
                shape.IsDashed = ValueTable.Get(10964) != 0;
                shape.OffsetX = ValueTable.GetDouble(10968);
                shape.IsFilled = ValueTable.Get(10976) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(10980))
            {
                shape.IsDashed = ValueTable.Get(10984) != 0;
                shape.OffsetX = ValueTable.GetDouble(10988);
                shape.IsFilled = ValueTable.Get(10996) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(11000))
            {
                shape.IsDashed = ValueTable.Get(11004) != 0;
                // OffsetX here is a quotient: the double at 11008 divided by
                // InstanceHolder122.Evaluate applied to the double at 11016. Both are doubles, so
                // a zero divisor gives infinity or NaN instead of throwing. The extra double
                // shifts the fill flag to 11024 (+24) and the next comparison key to 11028 (+28).
                shape.OffsetX = ValueTable.GetDouble(11008) / InstanceHolder122.Evaluate(ValueTable.GetDouble(11016));
                shape.IsFilled = ValueTable.Get(11024) != 0;
                shape.RegisterSecondPage();
            }
            else if (value == ValueTable.Get(11028))
            {
                shape.IsDashed = ValueTable.Get(11032) != 0;
                // Same quotient form as above, taking its numerator from 11036 and the Evaluate
                // input from 11044. These three branches keep the 28-key spacing.
                shape.OffsetX = ValueTable.GetDouble(11036) / InstanceHolder122.Evaluate(ValueTable.GetDouble(11044));
                shape.IsFilled = ValueTable.Get(11052) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(11056))
            {
                shape.IsDashed = ValueTable.Get(11060) != 0;
                shape.OffsetX = ValueTable.GetDouble(11064) / InstanceHolder122.Evaluate(ValueTable.GetDouble(11072));
                shape.IsFilled = ValueTable.Get(11080) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(11084))
            {
                // Plain OffsetY branches resume here with the usual 20-key spacing: 11084, 11104,
                // 11124, then two more groups of three.
                shape.IsDashed = ValueTable.Get(11088) != 0;
                shape.IsFilled = ValueTable.Get(11092) != 0;
                shape.OffsetY = ValueTable.GetDouble(11096);
                shape.RegisterSecondPage();
            }
            else if (value == ValueTable.Get(11104))
            {
                shape.IsDashed = ValueTable.Get(11108) != 0;
                shape.IsFilled = ValueTable.Get(11112) != 0;
                shape.OffsetY = ValueTable.GetDouble(11116);
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(11124))
            {
                shape.IsDashed = ValueTable.Get(11128) != 0;
                shape.IsFilled = ValueTable.Get(11132) != 0;
                shape.OffsetY = ValueTable.GetDouble(11136);
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(11144))
            {
                shape.IsDashed = ValueTable.Get(11148) != 0;
                shape.IsFilled = ValueTable.Get(11152) != 0;
                shape.OffsetY = ValueTable.GetDouble(11156);
                // This second OffsetY group repeats the same three register patterns, reading from
                // the 11144 to 11196 keys.
                shape.RegisterSecondPage();
            }
            else if (value == ValueTable.Get(11164))
            {
                shape.IsDashed = ValueTable.Get(11168) != 0;
                shape.IsFilled = ValueTable.Get(11172) != 0;
                shape.OffsetY = ValueTable.GetDouble(11176);
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(11184))
            {
                shape.IsDashed = ValueTable.Get(11188) != 0;
                shape.IsFilled = ValueTable.Get(11192) != 0;
                shape.OffsetY = ValueTable.GetDouble(11196);
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(11204))
            {
                shape.IsDashed = ValueTable.Get(11208) != 0;
                shape.OffsetX = ValueTable.GetDouble(11212);
                shape.IsFilled = ValueTable.Get(11220) != 0;
                shape.RegisterSecondPage();
                // This reading passes a fourth key, so the Reading's last argument is PickFirst
                // over the label text and this fallback text instead of over the label text and
                // null. Its block starts at 11224, 20 past the comparison key 11204, and the next
                // comparison key is 11252, 28 after the block.
                shape.AddReading(23268, 11224, 23303, 23338);
            }
            else if (value == ValueTable.Get(11252))
            {
                shape.IsDashed = ValueTable.Get(11256) != 0;
                shape.OffsetX = ValueTable.GetDouble(11260);
                shape.IsFilled = ValueTable.Get(11268) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                // Fallback-key readings appear in twelve branches, all in the OffsetX layout,
                // cycling through the same three register patterns.
                shape.AddReading(23268, 11272, 23303, 23338);
            }
            else if (value == ValueTable.Get(11300))
            {
                shape.IsDashed = ValueTable.Get(11304) != 0;
                shape.OffsetX = ValueTable.GetDouble(11308);
                shape.IsFilled = ValueTable.Get(11316) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                // Third page and frame only; the reading's block at 11320 ends the 48-key span
                // that puts the next comparison key at 11348.
                shape.AddReading(23268, 11320, 23303, 23338);
            }
            else if (value == ValueTable.Get(11348))
            {
                shape.IsDashed = ValueTable.Get(11352) != 0;
                shape.OffsetX = ValueTable.GetDouble(11356);
                shape.IsFilled = ValueTable.Get(11364) != 0;
                shape.RegisterSecondPage();
                shape.AddReading(23268, 11368, 23303, 23338);
            }
            else if (value == ValueTable.Get(11396))
            {
                shape.IsDashed = ValueTable.Get(11400) != 0;
                shape.OffsetX = ValueTable.GetDouble(11404);
                shape.IsFilled = ValueTable.Get(11412) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 11416, 23303, 23338);
            }
            else if (value == ValueTable.Get(11444))
            {
                shape.IsDashed = ValueTable.Get(11448) != 0;
                shape.OffsetX = ValueTable.GetDouble(11452);
                shape.IsFilled = ValueTable.Get(11460) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 11464, 23303, 23338);
            }
            else if (value == ValueTable.Get(11492))
            {
                shape.IsDashed = ValueTable.Get(11496) != 0;
                shape.OffsetX = ValueTable.GetDouble(11500);
                shape.IsFilled = ValueTable.Get(11508) != 0;
                shape.RegisterSecondPage();
                // The cycle repeats with identical name, label and fallback keys; only the
                // settings and value blocks move on by 48 keys per branch.
                shape.AddReading(23268, 11512, 23303, 23338);
            }
            else if (value == ValueTable.Get(11540))
            {
                shape.IsDashed = ValueTable.Get(11544) != 0;
                shape.OffsetX = ValueTable.GetDouble(11548);
                shape.IsFilled = ValueTable.Get(11556) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 11560, 23303, 23338);
            }
            else if (value == ValueTable.Get(11588))
            {
                shape.IsDashed = ValueTable.Get(11592) != 0;
                shape.OffsetX = ValueTable.GetDouble(11596);
                shape.IsFilled = ValueTable.Get(11604) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 11608, 23303, 23338);
            }
            else if (value == ValueTable.Get(11636))
            {
                shape.IsDashed = ValueTable.Get(11640) != 0;
                shape.OffsetX = ValueTable.GetDouble(11644);
                shape.IsFilled = ValueTable.Get(11652) != 0;
                shape.RegisterSecondPage();
                shape.AddReading(23268, 11656, 23303, 23338);
            }
            else if (value == ValueTable.Get(11684))
            {
                shape.IsDashed = ValueTable.Get(11688) != 0;
                shape.OffsetX = ValueTable.GetDouble(11692);
                shape.IsFilled = ValueTable.Get(11700) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 11704, 23303, 23338);
            }
            else if (value == ValueTable.Get(11732))
            {
                shape.IsDashed = ValueTable.Get(11736) != 0;
                shape.OffsetX = ValueTable.GetDouble(11740);
                shape.IsFilled = ValueTable.Get(11748) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                // This is the last fallback-key branch. Its reading block at 11752 is followed by
                // the comparison key 11780.
                shape.AddReading(23268, 11752, 23303, 23338);
            }
            else if (value == ValueTable.Get(11780))
            {
                shape.IsDashed = ValueTable.Get(11784) != 0;
                shape.IsFilled = ValueTable.Get(11788) != 0;
                shape.OffsetY = ValueTable.GetDouble(11792);
                // RegisterFourthPage appears only in this run of OffsetY branches, and here it is
                // the only register call; none of these branches registers the second or third
                // page.
                shape.RegisterFourthPage();
            }
            else if (value == ValueTable.Get(11800))
            {
                shape.IsDashed = ValueTable.Get(11804) != 0;
                shape.IsFilled = ValueTable.Get(11808) != 0;
                shape.OffsetY = ValueTable.GetDouble(11812);
                shape.RegisterFourthPage();
            }
            else if (value == ValueTable.Get(11820))
            {
                shape.IsDashed = ValueTable.Get(11824) != 0;
                shape.IsFilled = ValueTable.Get(11828) != 0;
                shape.OffsetY = ValueTable.GetDouble(11832);
                shape.RegisterFourthPage();
            }
            else if (value == ValueTable.Get(11840))
            {
                shape.IsDashed = ValueTable.Get(11844) != 0;
                shape.IsFilled = ValueTable.Get(11848) != 0;
                shape.OffsetY = ValueTable.GetDouble(11852);
                shape.RegisterFourthPage();
            }
            else if (value == ValueTable.Get(11860))
            {
                shape.IsDashed = ValueTable.Get(11864) != 0;
                shape.IsFilled = ValueTable.Get(11868) != 0;
                shape.OffsetY = ValueTable.GetDouble(11872);
                shape.RegisterFourthPage();
            }
            else if (value == ValueTable.Get(11880))
            {
                shape.IsDashed = ValueTable.Get(11884) != 0;
                shape.IsFilled = ValueTable.Get(11888) != 0;
                shape.OffsetY = ValueTable.GetDouble(11892);
                shape.RegisterFourthPage();
                // The reading's block at 11900 pushes the next comparison key to 11928 instead of
                // 11900.
                shape.AddReading(23399, 11900, 23460);
            }
            else if (value == ValueTable.Get(11928))
            {
                shape.IsDashed = ValueTable.Get(11932) != 0;
                shape.IsFilled = ValueTable.Get(11936) != 0;
                shape.OffsetY = ValueTable.GetDouble(11940);
                shape.RegisterFourthPage();
            }
            else if (value == ValueTable.Get(11948))
            {
                shape.IsDashed = ValueTable.Get(11952) != 0;
                shape.IsFilled = ValueTable.Get(11956) != 0;
                shape.OffsetY = ValueTable.GetDouble(11960);
                shape.RegisterFourthPage();
                // Uses the same label key (23247) as the first reading of the two-reading
                // branches, but with a different name key.
                shape.AddReading(23503, 11968, 23247);
            }
            else if (value == ValueTable.Get(11996))
            {
                shape.IsDashed = ValueTable.Get(12000) != 0;
                shape.IsFilled = ValueTable.Get(12004) != 0;
                shape.OffsetY = ValueTable.GetDouble(12008);
                shape.RegisterFourthPage();
                // Same keys as the previous branch except the value block (12016), so the two
                // branches can differ in their numbers but not in their name or label text.
                shape.AddReading(23503, 12016, 23247);
            }
            else if (value == ValueTable.Get(12044))
            {
                shape.IsDashed = ValueTable.Get(12048) != 0;
                shape.IsFilled = ValueTable.Get(12052) != 0;
                shape.OffsetY = ValueTable.GetDouble(12056);
                shape.RegisterSecondPage();
                // Two readings with different name and label keys. The second block at 12092
                // follows the first at 12064 by the 28-key reading size.
                shape.AddReading(23538, 12064, 23591);
                shape.AddReading(23604, 12092, 23460);
            }
            else if (value == ValueTable.Get(12120))
            {
                shape.IsDashed = ValueTable.Get(12124) != 0;
                shape.IsFilled = ValueTable.Get(12128) != 0;
                shape.OffsetY = ValueTable.GetDouble(12132);
                shape.RegisterSecondPage();
                // Same name keys as the branch above but different label keys. The label text and
                // PickFirst result differ, and the numbers come from this branch's own blocks.
                shape.AddReading(23538, 12140, 23651);
                shape.AddReading(23604, 12168, 23672);
            }
            else if (value == ValueTable.Get(12196))
            {
                shape.IsDashed = ValueTable.Get(12200) != 0;
                shape.OffsetX = ValueTable.GetDouble(12204);
                shape.IsFilled = ValueTable.Get(12212) != 0;
                shape.RegisterSecondPage();
                // Reuses name key 23268 from the fallback group, but with a different label and no
                // fallback, so PickFirst receives null as its second argument.
                shape.AddReading(23268, 12216, 23699);
                // In this run of two-reading OffsetX branches, each branch spans 76 keys: 20 for
                // its own settings plus two 28-key reading blocks. Comparison keys therefore step
                // 12196, 12272, 12348 and so on.
                shape.AddReading(23732, 12244, 23771);
            }
            else if (value == ValueTable.Get(12272))
            {
                shape.IsDashed = ValueTable.Get(12276) != 0;
                shape.OffsetX = ValueTable.GetDouble(12280);
                shape.IsFilled = ValueTable.Get(12288) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 12292, 23699);
                // Every branch in this run adds the same two name and label pairs, so each one
                // differs only in its register pattern and the ValueTable blocks it reads.
                shape.AddReading(23732, 12320, 23771);
            }
            else if (value == ValueTable.Get(12348))
            {
                shape.IsDashed = ValueTable.Get(12352) != 0;
                shape.OffsetX = ValueTable.GetDouble(12356);
                shape.IsFilled = ValueTable.Get(12364) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 12368, 23699);
                shape.AddReading(23732, 12396, 23771);
            }
            else if (value == ValueTable.Get(12424))
            {
                shape.IsDashed = ValueTable.Get(12428) != 0;
                shape.OffsetX = ValueTable.GetDouble(12432);
                shape.IsFilled = ValueTable.Get(12440) != 0;
                shape.RegisterSecondPage();
                shape.AddReading(23268, 12444, 23699);
                shape.AddReading(23732, 12472, 23771);
            }
            else if (value == ValueTable.Get(12500))
            {
                shape.IsDashed = ValueTable.Get(12504) != 0;
                shape.OffsetX = ValueTable.GetDouble(12508);
                shape.IsFilled = ValueTable.Get(12516) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 12520, 23699);
                shape.AddReading(23732, 12548, 23771);
            }
            else if (value == ValueTable.Get(12576))
            {
                shape.IsDashed = ValueTable.Get(12580) != 0;
                shape.OffsetX = ValueTable.GetDouble(12584);
                shape.IsFilled = ValueTable.Get(12592) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 12596, 23699);
                // Third-page-and-frame branch of this run; its second block at 12624 ends 28 keys
                // before the next comparison key 12652.
                shape.AddReading(23732, 12624, 23771);
            }
            else if (value == ValueTable.Get(12652))
            {
                shape.IsDashed = ValueTable.Get(12656) != 0;
                shape.OffsetX = ValueTable.GetDouble(12660);
                shape.IsFilled = ValueTable.Get(12668) != 0;
                shape.RegisterSecondPage();
                shape.AddReading(23268, 12672, 23699);
                shape.AddReading(23732, 12700, 23771);
            }
            else if (value == ValueTable.Get(12728))
            {
                shape.IsDashed = ValueTable.Get(12732) != 0;
                shape.OffsetX = ValueTable.GetDouble(12736);
                shape.IsFilled = ValueTable.Get(12744) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 12748, 23699);
                shape.AddReading(23732, 12776, 23771);
            }
            else if (value == ValueTable.Get(12804))
            {
                shape.IsDashed = ValueTable.Get(12808) != 0;
                shape.OffsetX = ValueTable.GetDouble(12812);
                shape.IsFilled = ValueTable.Get(12820) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 12824, 23699);
                shape.AddReading(23732, 12852, 23771);
            }
            else if (value == ValueTable.Get(12880))
            {
                shape.IsDashed = ValueTable.Get(12884) != 0;
                shape.OffsetX = ValueTable.GetDouble(12888);
                shape.IsFilled = ValueTable.Get(12896) != 0;
                shape.RegisterSecondPage();
                shape.AddReading(23268, 12900, 23699);
                // The register cycle continues unchanged; the blocks at 12900 and 12928 follow the
                // comparison key 12880 at +20 and +48.
                shape.AddReading(23732, 12928, 23771);
            }
            else if (value == ValueTable.Get(12956))
            {
                shape.IsDashed = ValueTable.Get(12960) != 0;
                shape.OffsetX = ValueTable.GetDouble(12964);
                shape.IsFilled = ValueTable.Get(12972) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 12976, 23699);
                shape.AddReading(23732, 13004, 23771);
            }
            else if (value == ValueTable.Get(13032))
            {
                shape.IsDashed = ValueTable.Get(13036) != 0;
                shape.OffsetX = ValueTable.GetDouble(13040);
                shape.IsFilled = ValueTable.Get(13048) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 13052, 23699);
                shape.AddReading(23732, 13080, 23771);
            }
            else if (value == ValueTable.Get(13108))
            {
                shape.IsDashed = ValueTable.Get(13112) != 0;
                shape.OffsetX = ValueTable.GetDouble(13116);
                shape.IsFilled = ValueTable.Get(13124) != 0;
                shape.RegisterSecondPage();
                shape.AddReading(23268, 13128, 23699);
                shape.AddReading(23732, 13156, 23771);
            }
            else if (value == ValueTable.Get(13184))
            {
                shape.IsDashed = ValueTable.Get(13188) != 0;
                shape.OffsetX = ValueTable.GetDouble(13192);
                shape.IsFilled = ValueTable.Get(13200) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 13204, 23699);
                // Full register set plus both readings, with blocks at 13204 and 13232 before the
                // next comparison key 13260.
                shape.AddReading(23732, 13232, 23771);
            }
            else if (value == ValueTable.Get(13260))
            {
                shape.IsDashed = ValueTable.Get(13264) != 0;
                shape.OffsetX = ValueTable.GetDouble(13268);
                shape.IsFilled = ValueTable.Get(13276) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 13280, 23699);
                shape.AddReading(23732, 13308, 23771);
            }
            else if (value == ValueTable.Get(13336))
            {
                shape.IsDashed = ValueTable.Get(13340) != 0;
                shape.OffsetX = ValueTable.GetDouble(13344);
                shape.IsFilled = ValueTable.Get(13352) != 0;
                shape.RegisterSecondPage();
                shape.AddReading(23268, 13356, 23699);
                shape.AddReading(23732, 13384, 23771);
            }
            else if (value == ValueTable.Get(13412))
            {
                shape.IsDashed = ValueTable.Get(13416) != 0;
                shape.OffsetX = ValueTable.GetDouble(13420);
                shape.IsFilled = ValueTable.Get(13428) != 0;
                shape.RegisterSecondPage();
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 13432, 23699);
                // Blocks at 13432 and 13460; the pattern continues through the branch compared
                // against 13488.
                shape.AddReading(23732, 13460, 23771);
            }
            else if (value == ValueTable.Get(13488))
            {
                shape.IsDashed = ValueTable.Get(13492) != 0;
                shape.OffsetX = ValueTable.GetDouble(13496);
                shape.IsFilled = ValueTable.Get(13504) != 0;
                shape.RegisterThirdPage();
                shape.RegisterFrame();
                shape.AddReading(23268, 13508, 23699);
                // This is the last two-reading branch. Its second block at 13536 is followed by
                // the comparison key 13564.
                shape.AddReading(23732, 13536, 23771);
            }
            else if (value == ValueTable.Get(13564))
            {
                // This branch sets the three fields and calls nothing else, so its shape gets
                // settings but no pages, frames or readings.
                shape.IsDashed = ValueTable.Get(13568) != 0;
                shape.OffsetX = ValueTable.GetDouble(13572);
                shape.IsFilled = ValueTable.Get(13580) != 0;
            }
            else if (value == ValueTable.Get(13584))
            {
                shape.IsDashed = ValueTable.Get(13588) != 0;
                shape.OffsetX = ValueTable.GetDouble(13592);
                shape.IsFilled = ValueTable.Get(13600) != 0;
                // Third page and frame in the OffsetX read order; the next branch registers the
                // same pair in the OffsetY read order.
                shape.RegisterThirdPage();
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(13604))
            {
                shape.IsDashed = ValueTable.Get(13608) != 0;
                shape.IsFilled = ValueTable.Get(13612) != 0;
                shape.OffsetY = ValueTable.GetDouble(13616);
                shape.RegisterThirdPage();
                // This is the last branch that registers the third page and frame.
                shape.RegisterFrame();
            }
            else if (value == ValueTable.Get(13624))
            {
                shape.IsDashed = ValueTable.Get(13628) != 0;
                shape.IsFilled = ValueTable.Get(13632) != 0;
                // In this final run, OffsetX is read after IsFilled, at +12, so these branches use
                // the OffsetY read order while filling OffsetX. RegisterFirstPage is called only
                // in these six branches.
                shape.OffsetX = ValueTable.GetDouble(13636);
                shape.RegisterFirstPage();
            }
            else if (value == ValueTable.Get(13644))
            {
                shape.IsDashed = ValueTable.Get(13648) != 0;
                shape.IsFilled = ValueTable.Get(13652) != 0;
                shape.OffsetX = ValueTable.GetDouble(13656);
                shape.RegisterFirstPage();
            }
            else if (value == ValueTable.Get(13664))
            {
                shape.IsDashed = ValueTable.Get(13668) != 0;
                shape.IsFilled = ValueTable.Get(13672) != 0;
                shape.OffsetX = ValueTable.GetDouble(13676);
                // Each of these branches is identical apart from its key block, spaced 20 apart:
                // 13624, 13644, 13664 and so on.
                shape.RegisterFirstPage();
            }
            else if (value == ValueTable.Get(13684))
            {
                shape.IsDashed = ValueTable.Get(13688) != 0;
                shape.IsFilled = ValueTable.Get(13692) != 0;
                shape.OffsetX = ValueTable.GetDouble(13696);
                shape.RegisterFirstPage();
            }
            else if (value == ValueTable.Get(13704))
            {
                shape.IsDashed = ValueTable.Get(13708) != 0;
                shape.IsFilled = ValueTable.Get(13712) != 0;
                shape.OffsetX = ValueTable.GetDouble(13716);
                shape.RegisterFirstPage();
            }
            else if (value == ValueTable.Get(13724))
            {
                shape.IsDashed = ValueTable.Get(13728) != 0;
                shape.IsFilled = ValueTable.Get(13732) != 0;
                shape.OffsetX = ValueTable.GetDouble(13736);
                // The comparison at 13724 is the last one tried. A value matching none of the
                // comparisons falls through to the return with no settings read.
                shape.RegisterFirstPage();
            }
            // Reached by every branch and by a kind that matched none. In the latter case only
            // Kind has been set, and the other fields keep whatever the constructor gave them.
            return shape;
        }

        /// <summary>
        /// Builds one Reading from a 28-key block starting at valueKey: doubles at valueKey, +8 and
        /// +16, and an integer flag at +24 where nonzero means true. For valueKey 10460 that is
        /// 10460, 10468, 10476 and 10484. The name and label come from ResourceStrings.Resolve.
        /// When fallbackKey is omitted, PickFirst gets the label and null.
        /// </summary>
        private void AddReading(int nameKey, int valueKey, int labelKey, int? fallbackKey = null)
        {
            // The name key is resolved once, while the label key is resolved twice: once for the
            // label argument and once inside the PickFirst call. The finished Reading goes to
            // SingletonHolder37.Insert together with Frames and the resolved name. C# evaluates
            // these arguments left to right, so the name is resolved before any ValueTable read.
            SingletonHolder37.Insert(Frames, ResourceStrings.Resolve(nameKey), new Reading(
                ValueTable.GetDouble(valueKey),
                ValueTable.GetDouble(valueKey + 8),
                ValueTable.GetDouble(valueKey + 16),
                ValueTable.Get(valueKey + 24) != 0,
                ResourceStrings.Resolve(labelKey),
                PickFirst(ResourceStrings.Resolve(labelKey), fallbackKey.HasValue ? ResourceStrings.Resolve(fallbackKey.Value) : null)));
        }
    }
}
