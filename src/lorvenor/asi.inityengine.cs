/*
 * Builds one initialization message for the engine from the graph's objects and sends it. The work
 * is done in two passes that visit objects in the same order. The sizing pass counts records in
 * size and appends the expected end offset of each record to nd. The fill pass writes a 20-byte
 * header and then each record into the shared ByteBuffer, comparing the write position with the
 * next nd entry after every record. Simple objects come before complex ones in both passes. The
 * buffer is sent and yphase set only when the record count and total length both agree.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace lorvenor
{
    public partial class asi
    {
        /// <summary>
        /// Returns 0 when there is nothing to send or after a successful send. Returns -1 when a
        /// record ends at a different offset than the sizing pass predicted, -101 when the records
        /// written differ from size, and -100 when the final length differs from nd_count. reason
        /// is written into the header and passed to every addyo call. When reason is 0, the
        /// voltage-source branch also decrements unic between its two records.
        /// </summary>
        private int inityengine(int reason)
        {
            // Property keys passed to getintproperty, getdoubleproperty and setintproperty. Their
            // values serve only as identifiers and are passed on as given.
            const uint PROP_TYPE = 1719109785u;
            const uint PROP_SUBTYPE = 1342177280u;
            const uint PROP_UB1000 = 1342177281u;
            const uint PROP_RESISTANCE = 257u;
            const uint PROP_OHMMM4 = 1024u;
            const uint PROP_MLIMM4 = 1280u;
            const uint PROP_kJ = 1610612736u;
            const uint PROP_kV = 1610612737u;
            const uint PROP_tempstep = 1610612738u;
            const uint PROP_CB_COMPSURFACE = 1711276033u;
            const uint PROP_CB_TAREAPISTON = 1711276034u;
            const uint PROP_CB_VOLDEAD = 1711276035u;
            const uint PROP_CB_DEFVOLFLUID = 1711276036u;
            const uint PROP_CB_TYPE = 1711276037u;
            const uint PROP_CB_REARM = 1711276038u;
            const uint PROP_CB_FAC = 1711276039u;
            const uint PROP_STD60_SYMB_SEQ = 1342177313u;
            const uint PROP_STD60_STATUS_SYM = 1342177314u;
            const uint PROP_STD60_SUBTYPE = 1342177317u;
            const uint PROP_STD60_FONC_SYM = 1342177318u;
            const uint PROP_STD60_HF = 1342177320u;

            // Flag bit that separates complex types from simple ones. Every complex type below
            // (0xC0000004 to 0xC0000007) has it set. Every simple type (0x80000000 to 0x80000016)
            // has it clear. The second sizing loop and both fill loops use this bit to split the
            // objects.
            const int TYPE_COMPLEXOBJECT = 0x40000000;
            const int TYPE_DIGITAL_VOLTAGESOURCE = unchecked((int)0x80000000);
            const int TYPE_WIRE = unchecked((int)0x80000001);
            const int TYPE_ECONDUCTOR = unchecked((int)0x80000002);
            const int TYPE_RESISTOR = unchecked((int)0x80000003);
            const int TYPE_THERMALRESISTOR = unchecked((int)0x80000004);
            const int TYPE_DSCAPACITOR = unchecked((int)0x80000005);
            const int TYPE_ULTRARESISTOR = unchecked((int)0x80000006);
            const int TYPE_NONLINEARVALVE = unchecked((int)0x80000007);
            const int TYPE_LINEARVALVE = unchecked((int)0x80000008);
            const int TYPE_MOTOR = unchecked((int)0x80000009);
            const int TYPE_REGULATOR = unchecked((int)0x80000014);
            const int TYPE_VANNE = unchecked((int)0x80000015);
            const int TYPE_CYLINDER = unchecked((int)0x80000016);
            const int TYPE_CIRCUITBREAKERMODULLE = unchecked((int)0xC0000004);
            const int TYPE_RELIEFNODE = unchecked((int)0xC0000005);
            const int TYPE_PRESSUREREDUCER = unchecked((int)0xC0000006);
            const int TYPE_STDDIGITAL = unchecked((int)0xC0000007);

            // Breaker type value that selects the two-point, 96-byte layout in both passes. Any
            // other value gives the one-point, 88-byte layout.
            const int CB_ASYMMETRIC = 2;

            // Set before any check, so it stays set even when the method returns 0 for an empty
            // set or a negative code.
            graph.pleaserefreshrefs = true;
            // Objects are addressed by index 0 to num-1 in every loop. The sizing and fill loops
            // must visit them in the same order, because nd is consumed strictly in sequence.
            int num = GetObjectNumber();
            // first step: determine the size of the initialization buffer
            uint size = 0;
            // Starts at 20 because the header written later holds five 4-byte fields. Each record
            // then adds its byte length, and the running total is appended to nd. Example: a wire
            // (32 bytes) followed by a resistor (48 bytes) gives nd = [52, 100], nd_count = 100
            // and size = 2.
            uint nd_count = 20;
            // Holds the expected end offset of each record, or of each valve entry, in the exact
            // order the fill pass writes them. The fill pass walks it with offset and compares
            // each entry with index.
            List<uint> nd = new List<uint>();
            for (int i = 0; i < num; i++)
            {
                // This first loop matches only simple types. Complex types fall through every case
                // here and are counted in the next loop, so all simple objects' entries come first
                // in nd.
                int type = getintproperty(i, PROP_TYPE);

                switch (type)
                {
                    // Counts two records: a one-point reservoir record (32 bytes), then a
                    // two-point source record (40 bytes) followed by two doubles (16). Together
                    // they give the 88 bytes checked after the pair in the fill pass.
                    case TYPE_DIGITAL_VOLTAGESOURCE:
                        size += 2;
                        nd_count += 88;
                        nd.Add(nd_count);
                        break;
                    // One single-point reservoir record with nothing after it. The fill pass
                    // expects addyo alone to advance index by 32.
                    case TYPE_WIRE:
                        size += 1;
                        nd_count += 32;
                        nd.Add(nd_count);
                        break;
                    // One two-point wire record with no trailing data, so 40 bytes.
                    case TYPE_ECONDUCTOR:
                        size += 1;
                        nd_count += 40;
                        nd.Add(nd_count);
                        break;
                    // Two-point record (40 bytes) plus one resistance double (8 bytes).
                    case TYPE_RESISTOR:
                        size += 1;
                        nd_count += 48;
                        nd.Add(nd_count);
                        break;
                    // The fill pass builds this record from the matrix connection count and
                    // appends two doubles. 56 bytes equals the two-point size of 40 plus 16.
                    case TYPE_DSCAPACITOR:
                        size += 1;
                        nd_count += 56;
                        nd.Add(nd_count);
                        break;
                    // Record only, with no trailing data. 40 bytes corresponds to the two-point
                    // record size.
                    case TYPE_LINEARVALVE:
                        size += 1;
                        nd_count += 40;
                        nd.Add(nd_count);
                        break;
                    // Two-point record (40 bytes) plus the kJ, kV and tempstep doubles (24 bytes).
                    case TYPE_MOTOR:
                        size += 1;
                        nd_count += 64;
                        nd.Add(nd_count);
                        break;
                    // Single-point record (32 bytes) plus seven fixed doubles (56 bytes).
                    case TYPE_CYLINDER:
                        size += 1;
                        nd_count += 88;
                        nd.Add(nd_count);
                        break;
                    case TYPE_REGULATOR:
                        {
                            // The byte length depends on subtype, matching the fill pass. Subtypes
                            // 3, 4, 13, 14 and 19 use a three-point record (48 bytes) plus two
                            // doubles, giving 64. Subtypes 11, 12, 21, 23, 16 and 17 use two
                            // points (40 bytes) plus two doubles, giving 56. Example: subtype 14
                            // adds 64.
                            int subt = getintproperty(i, PROP_SUBTYPE);
                            getdoubleproperty(i, PROP_UB1000);
                            size += 1;
                            switch (subt)
                            {
                                case 3:
                                case 4:
                                    nd_count += 64;
                                    break;
                                case 11:
                                case 12:
                                case 21:
                                case 23:
                                    nd_count += 56;
                                    break;
                                case 13:
                                case 14:
                                    nd_count += 64;
                                    break;
                                case 15:
                                    nd_count += 72;
                                    break;
                                case 16:
                                case 17:
                                    nd_count += 56;
                                    break;
                                case 19:
                                    nd_count += 64;
                                    break;
                            }
                            // One nd entry is appended per regulator, after whichever amount the
                            // subtype added.
                            nd.Add(nd_count);
                            break;
                        }
                    case TYPE_VANNE:
                        {
                            int slv = getintproperty(i, PROP_SUBTYPE);
                            getdoubleproperty(i, PROP_UB1000);

                            // Only subtype 0 is written as a record; every valve still has its
                            // entry, which the fill pass checks.
                            if (slv == 0)
                            {
                                size += 1;
                                nd_count += 48;
                            }
                            // For a nonzero subtype, the appended value repeats the previous
                            // total. The fill pass can then match it without writing any bytes.
                            nd.Add(nd_count);
                            break;
                        }
                }
            }

            // Second sizing loop, for complex objects only. Their records follow every simple
            // object's records in the buffer, as in the fill pass.
            for (int i = 0; i < num; i++)
            {
                int prop = getintproperty(i, PROP_TYPE);
                // Complex types all carry this bit; simple ones never do. This keeps the two loops
                // from counting the same object twice.
                if ((prop & TYPE_COMPLEXOBJECT) != 0)
                {
                    switch (prop)
                    {
                        // Asymmetric breakers are written with two connection points (40 + 56 = 96
                        // bytes), others with one (32 + 56 = 88 bytes). In both cases seven
                        // doubles follow the record.
                        case TYPE_CIRCUITBREAKERMODULLE:
                            size += 1;
                            if (getintproperty(i, PROP_CB_TYPE) == CB_ASYMMETRIC)
                            {
                                nd_count += 96;
                            }
                            else
                            {
                                nd_count += 88;
                            }

                            nd.Add(nd_count);
                            break;
                        // Relief nodes add neither a record nor an nd entry, and the fill pass
                        // skips them the same way.
                        case TYPE_RELIEFNODE:
                            break;
                        case TYPE_PRESSUREREDUCER:
                            // One record is counted, and the checks below add its bytes by
                            // subtype. Subtype 8 or 9 adds 48; 5, 6, 11 and
                            // ASI_DDRIVE_ELECDIRECTPLUG add 56; 7 adds 64. The later single checks
                            // add 56 or 64. The checks are independent, so a subtype matching more
                            // than one adds each amount. Example: subtype 7 matches only the
                            // switch and adds 64.
                            int newsubt = getintproperty(i, PROP_SUBTYPE);
                            size += 1;
                            if (newsubt == 8 || newsubt == 9)
                            {
                                nd_count += 48;
                            }
                            switch (newsubt)
                            {
                                case 5:
                                case 6:
                                case 11:
                                case ASI_DDRIVE_ELECDIRECTPLUG:
                                    nd_count += 56;
                                    break;
                                case 7:
                                    nd_count += 64;
                                    break;

                            }

                            // For ASI_DDRIVE_SPRINGADJ, the fill pass forces two connection
                            // points. Its record then takes 40 + 16 = 56 bytes, the amount added
                            // here.
                            if (newsubt == ASI_DDRIVE_BUTTON || newsubt == ASI_DDRIVE_SPRINGADJ)
                            {
                                nd_count += 56;
                            }

                            if (newsubt == ASI_DDRIVE_PUSHBUTTON2)
                            {
                                nd_count += 64;
                            }

                            if (newsubt == 20)
                            {
                                nd_count += 64;
                            }
                            if (newsubt == 22)
                            {
                                nd_count += 56;
                            }

                            nd.Add(nd_count);
                            break;

                        case TYPE_STDDIGITAL:

                            // me selects the multi-state path. subt decides whether a third state
                            // is probed.
                            int me = getintproperty(i, PROP_STD60_FONC_SYM);
                            int subt = getintproperty(i, PROP_STD60_SUBTYPE);

                            // Reads the object's connection list into the shared nconnexions,
                            // connexiontype, connexionx and connexiony. Only the count, the types
                            // and the write flags are used in this pass.
                            asiobjs[i].getconnexion___(ref nconnexions, ref connexiontype, ref connexionx, ref connexiony);
                            if (me != 0)
                            {
                                // The object is stepped through each symbol state, and every hydraulic
                                // point flagged 2 in matrixwrite becomes one 56-byte resistor record.
                                // The fill pass must probe the same states in the same order so
                                // that the record counts match.
                                setintproperty(i, PROP_STD60_SYMB_SEQ, 2);
                                setintproperty(i, PROP_STD60_STATUS_SYM, 0);
                                // With first argument 0, run___ fills matrixin, matrixout and
                                // matrixwrite for the current state. The flags are read right
                                // after each run, before the next state overwrites them.
                                asiobjs[i].run___(0, ref matrixin, ref matrixout, ref matrixwrite);

                                for (int k = 0; k < nconnexions[0]; k++)
                                {
                                    if (connexiontype[k] == ASI_TECHNOLOGY_HYDR && matrixwrite[k] == 2)
                                    {
                                        nd_count += 56;
                                        size += 1;
                                        nd.Add(nd_count);
                                    }
                                }

                                // Second state, probed with status 1. Every flagged hydraulic
                                // point adds another 56-byte entry after those of state 0.
                                setintproperty(i, PROP_STD60_STATUS_SYM, 1);
                                asiobjs[i].run___(0, ref matrixin, ref matrixout, ref matrixwrite);
                                for (int k = 0; k < nconnexions[0]; k++)
                                {
                                    if (connexiontype[k] == ASI_TECHNOLOGY_HYDR && matrixwrite[k] == 2)
                                    {
                                        nd_count += 56;
                                        size += 1;
                                        nd.Add(nd_count);
                                    }
                                }

                                // Only subtypes 4, 6 and 7 have a third state (status 2). The fill
                                // pass probes that state for the same subtypes.
                                if (subt == 4 || subt == 6 || subt == 7)
                                {
                                    setintproperty(i, PROP_STD60_STATUS_SYM, 2);
                                    asiobjs[i].run___(0, ref matrixin, ref matrixout, ref matrixwrite);
                                    for (int k = 0; k < nconnexions[0]; k++)
                                    {
                                        if (connexiontype[k] == ASI_TECHNOLOGY_HYDR && matrixwrite[k] == 2)
                                        {
                                            nd_count += 56;
                                            size += 1;
                                            nd.Add(nd_count);
                                        }
                                    }
                                }

                                // Leaves the sequence property at 1 after probing, as the fill
                                // pass does for the same object.
                                setintproperty(i, PROP_STD60_SYMB_SEQ, 1);
                            }
                            else
                            {
                                // Runs once in the current state. No symbol properties are changed
                                // on this path.
                                asiobjs[i].run___(0, ref matrixin, ref matrixout, ref matrixwrite);
                                for (int k = 0; k < nconnexions[0]; k++)
                                {
                                    // In the plain path, only hydraulic points flagged 2 create a
                                    // record, each a 40-byte wire link.
                                    if (((connexiontype[k] == ASI_TECHNOLOGY_HYDR)) && matrixwrite[k] == 2)
                                    {
                                        size += 1;
                                        nd_count += 40;
                                        nd.Add(nd_count);
                                    }
                                }
                            }

                            break;
                    }
                }

            }

            // size is unsigned, so this is true only when no object produced a record. In that
            // case no header is written, nothing is sent and yphase keeps its value.
            if (size <= 0)
            {
                return 0;
            }
            // ByteBuffer is kept between calls and replaced only when it is too small. It can
            // therefore be longer than this message, and only index bytes are sent at the end.
            if (ByteBuffer.Length < nd_count)
            {
                ByteBuffer = new byte[nd_count];
            }

            // write the size:
            int index = 0;
            // Header of five 4-byte fields in the machine byte order that BitConverter uses. The
            // fields are a fixed leading value, the total length nd_count, the value 1, reason and
            // the record count size. These 20 bytes are why nd_count starts at 20.
            Array.Copy(BitConverter.GetBytes((uint)286370508), 0, ByteBuffer, index, 4);
            index += 4;
            Array.Copy(BitConverter.GetBytes(nd_count), 0, ByteBuffer, index, 4);
            index += 4;
            Array.Copy(BitConverter.GetBytes(1), 0, ByteBuffer, index, 4);
            index += 4;
            Array.Copy(BitConverter.GetBytes(reason), 0, ByteBuffer, index, 4);
            index += 4;
            Array.Copy(BitConverter.GetBytes(size), 0, ByteBuffer, index, 4);
            index += 4;
            // offset indexes nd and moves forward by one after each record or valve entry. count
            // tallies written records and is compared with size after both loops.
            int offset = 0;
            uint count = 0;
            //fill the initialization data of the simple objects
            for (int i = 0; i < num; i++)
            {
                // Type 0 and complex objects are skipped here. Complex objects are written in the
                // next loop, matching the sizing order.
                int prop = getintproperty(i, PROP_TYPE);
                if ((prop != 0) && (prop & TYPE_COMPLEXOBJECT) == 0)
                {
                    switch (prop)
                    {
                        case TYPE_DIGITAL_VOLTAGESOURCE:
                            {
                                // Reads object i's matrix connection points into the shared
                                // connexionx, connexiony and technology. Only the first point is
                                // used below.
                                uint connexions = 0;
                                getmatrixconnexions((uint) i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                // The reservoir record is placed one row above the first
                                // connection point (y - 1).
                                addyo(reason,
                                    i,
                                    ref ByteBuffer,
                                    ref index,
                                    Y_HRESERVOIR,
                                    i,
                                    connexionx[0],
                                    connexiony[0] - 1,
                                    0U,
                                    false);
                                count++;
                                // When reason is 0, unic is decremented after the first record and
                                // before the second.
                                if (reason == 0)
                                {
                                    unic--;
                                }

                                // The source record links the cell one row above to the connection
                                // point itself. It therefore shares the (x, y - 1) position with
                                // the reservoir record.
                                addyo(
                                    reason,
                                    i,
                                    ref ByteBuffer,
                                    ref index,
                                    Y_HSOURCE,
                                    i,
                                    connexionx[0],
                                    connexiony[0] - 1,
                                    connexionx[0],
                                    connexiony[0],
                                    2, 
                                    false);
                                count++;

                                // MLIMM4 is stored as it is. OHMMM4 is divided by 1000, so an
                                // OHMMM4 of 5000 is stored as 5.0.
                                Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_MLIMM4)), 0, ByteBuffer,
                                    index, 8);
                                index += 8;
                                Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_OHMMM4) / 1000),
                                    0, ByteBuffer, index, 8);
                                index += 8;
                                // Both records and the two doubles must end exactly at this
                                // object's nd entry, the previous total plus 88. On a mismatch the
                                // method returns -1 at once and nothing is sent.
                                if (index != nd[offset++])
                                {
                                    Debug.LogError("error#1");
                                    return -1;
                                }

                                break;
                            }
                        case TYPE_WIRE:
                            {
                                uint connexions = 0;
                                getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                // A single-point reservoir at the first connection point itself,
                                // without the row offset used for the voltage source.
                                addyo(reason,
                                    i,
                                    ref ByteBuffer,
                                    ref index,
                                    Y_HRESERVOIR,
                                    i,
                                    connexionx[0],
                                    connexiony[0],
                                    0U,
                                    false);
                                count ++;
                                // The record is expected to end 32 bytes past the previous entry.
                                if (index != nd[offset++])
                                {
                                    Debug.LogError("error#2");
                                    return -1;
                                }

                                break;
                            }
                        case TYPE_ECONDUCTOR:
                            {
                                uint connexions = 0;
                                getintproperty(i, PROP_CB_TYPE);
                                getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                // A two-point wire built from the first two matrix points, with no
                                // trailing data.
                                addyo(reason,
                                    i,
                                    ref ByteBuffer,
                                    ref index,
                                    Y_HWIRE,
                                    i,
                                    2,
                                    connexionx,
                                    connexiony,
                                    0,
                                    false);
                                count++;
                                if (index != nd[offset++])
                                {
                                    Debug.LogError("error#3");
                                    return -1;
                                }

                                break;
                            }
                        case TYPE_RESISTOR:
                            {
                                uint connexions = 0;
                                getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                // A two-point resistor record followed by the PROP_RESISTANCE
                                // value as a double.
                                addyo(reason,
                                    i,
                                    ref ByteBuffer,
                                    ref index,
                                    Y_HRESISTOR,
                                    i,
                                    2,
                                    connexionx,
                                    connexiony,
                                    1,
                                    false);
                                count++;
                                Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_RESISTANCE)), 0, ByteBuffer,
                                    index, 8);
                                index += 8;
                                if (index != nd[offset++])
                                {
                                    Debug.LogError("error#4");
                                    return -1;
                                }

                                break;
                            }
                        case TYPE_THERMALRESISTOR:
                            break;
                        case TYPE_DSCAPACITOR:
                            {
                                uint connexions = 0;
                                getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                // The point count comes from the matrix rather than being fixed.
                                // The 56 bytes from the sizing pass therefore hold when the matrix
                                // reports two connections.
                                addyo(reason,
                                    i,
                                    ref ByteBuffer,
                                    ref index,
                                    Y_HSOURCE,
                                    i,
                                    connexions,
                                    connexionx,
                                    connexiony,
                                    2,
                                    false);
                                count++;

                                Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_MLIMM4)), 0, ByteBuffer,
                                    index, 8);
                                index += 8;
                                // Divided by 10000 here, against 1000 for the voltage source.
                                // Example: an OHMMM4 of 5000 is stored as 0.5.
                                Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_OHMMM4) / 10000), 0, ByteBuffer,
                                    index, 8);
                                index += 8;
                                if (index != nd[offset++])
                                {
                                    Debug.LogError("error#307853");
                                    return -1;
                                }

                                break;
                            }
                        case TYPE_ULTRARESISTOR:
                            // not in use
                            break;
                        case TYPE_NONLINEARVALVE:
                            // not in use
                            break;
                        case TYPE_LINEARVALVE:
                            {
                                uint connexions = 0;
                                getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                // A check-valve record over all matrix points, with no trailing
                                // data; the sizing pass allows 40 bytes.
                                addyo(reason,
                                    i,
                                    ref ByteBuffer,
                                    ref index,
                                    Y_CHECKVALVE,
                                    i,
                                    connexions,
                                    connexionx,
                                    connexiony,
                                    0,
                                    false);
                                count++;
                                if (index != nd[offset++])
                                {
                                    Debug.LogError("error#775853");
                                    return -1;
                                }

                                break;
                            }
                        case TYPE_MOTOR:
                            {
                                uint connexions = 0;
                                getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                getintproperty(i, PROP_SUBTYPE);
                                // A two-point motor record followed by three doubles. count is
                                // raised after the doubles, which gives the same tally as raising
                                // it right after the record.
                                addyo(reason,
                                    i,
                                    ref ByteBuffer,
                                    ref index,
                                    Y_MOTOR,
                                    i,
                                    2,
                                    connexionx,
                                    connexiony,
                                    3,
                                    false);
                                Array.Copy(
                                    BitConverter.GetBytes(getdoubleproperty(i, PROP_kJ)),
                                    0,
                                    ByteBuffer,
                                    index,
                                    8);
                                index += 8;
                                Array.Copy(
                                    BitConverter.GetBytes(getdoubleproperty(i, PROP_kV)),
                                    0,
                                    ByteBuffer,
                                    index,
                                    8);
                                index += 8;
                                Array.Copy(
                                    BitConverter.GetBytes(getdoubleproperty(i, PROP_tempstep)),
                                    0,
                                    ByteBuffer,
                                    index,
                                    8);
                                index += 8;
                                count++;
                                if (index != nd[offset++])
                                {
                                    Debug.LogError("error#8654530");
                                    return -1;
                                }

                                break;
                            }
                        case TYPE_VANNE:
                            {
                                int subtval = getintproperty(i, PROP_SUBTYPE);
                                // Only subtype 0 writes bytes: the record followed by the subtype
                                // as a double, which is always 0.0 here.
                                if (subtval == 0)
                                {
                                    uint connexions = 0;
                                    getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                    addyo(reason, i, ref ByteBuffer, ref index, Y_HVANNE, i, connexions,
                                        connexionx,
                                        connexiony, 1, false);
                                    count++;
                                    Array.Copy(BitConverter.GetBytes((double)subtval), 0, ByteBuffer,
                                        index, 8);
                                    index += 8;
                                }
                                // For any other subtype index is unchanged. The check then
                                // compares it with an nd entry that repeated the previous total.
                                if (index != nd[offset++])
                                {
                                    Debug.LogError("error#1187865");
                                    return -1;
                                }
                                break;
                            }
                        case TYPE_CYLINDER:
                            {
                                uint connexions = 0;
                                getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                getintproperty(i, PROP_CB_TYPE);
                                // A single-point record followed by seven fixed doubles: 10000,
                                // 32, 16, three zeros and 100000. None of them depends on object
                                // properties.
                                addyo(reason,
                                    i,
                                    ref ByteBuffer,
                                    ref index,
                                    Y_HDACYLINDER,
                                    i,
                                    1,
                                    connexionx,
                                    connexiony,
                                    7,
                                    false);
                                count++;
                                Array.Copy(BitConverter.GetBytes((double)10000), 0, ByteBuffer, index, 8);
                                index += 8;
                                Array.Copy(BitConverter.GetBytes((double)(16 * 2)), 0, ByteBuffer, index, 8);
                                index += 8;
                                Array.Copy(BitConverter.GetBytes((double)(8 * 2)), 0, ByteBuffer, index, 8);
                                index += 8;
                                Array.Copy(BitConverter.GetBytes((double)(0 / 1)), 0, ByteBuffer, index, 8);
                                index += 8;
                                Array.Copy(BitConverter.GetBytes((double)(0 / 1)), 0, ByteBuffer, index, 8);
                                index += 8;
                                Array.Copy(BitConverter.GetBytes((double)(0 / 1)), 0, ByteBuffer, index, 8);
                                index += 8;
                                Array.Copy(BitConverter.GetBytes((double)100000), 0, ByteBuffer, index, 8);
                                index += 8;
                                // Expected to land at the previous total plus 88.
                                if (index != nd[offset++])
                                {
                                    Debug.LogError("error#30333");
                                    return -1;
                                }
                                break;
                            }
                        case TYPE_REGULATOR:
                            {
                                int regtype = getintproperty(i, PROP_SUBTYPE);
                                // The point count depends on subtype: three for 3, 4, 13, 14 and
                                // 19; two for 11, 12, 21 and 23; the matrix count for 16 and 17.
                                // Each branch then writes the subtype as a double followed by
                                // PROP_UB1000.
                                switch (regtype)
                                {
                                    case 3:
                                    case 4:
                                    case 13:
                                    case 14:
                                    case 19:
                                        {
                                            uint connexions = 0;
                                            getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                            addyo(reason, i, ref ByteBuffer, ref index, Y_HREGUL, i, 3, connexionx, connexiony, 2, false);
                                            count++;
                                            Array.Copy(BitConverter.GetBytes((double)regtype), 0, ByteBuffer, index, 8);
                                            index += 8;
                                            Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_UB1000)), 0, ByteBuffer, index, 8);
                                            index += 8;
                                            break;
                                        }
                                    case 11:
                                    case 12:
                                    case 21:
                                    case 23:
                                        {
                                            uint connexions = 0;
                                            getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                            addyo(reason, i, ref ByteBuffer, ref index, Y_HREGUL, i, 2, connexionx, connexiony, 2, false);
                                            count++;
                                            Array.Copy(BitConverter.GetBytes((double)regtype), 0, ByteBuffer, index, 8);
                                            index += 8;
                                            Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_UB1000)), 0, ByteBuffer, index, 8);
                                            index += 8;
                                            break;
                                        }
                                    case 16:
                                    case 17:
                                        {
                                            uint connexions = 0;
                                            getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                                            addyo(reason, i, ref ByteBuffer, ref index, Y_HREGUL, i, connexions, connexionx, connexiony, 2, false);
                                            count++;
                                            Array.Copy(BitConverter.GetBytes((double)regtype), 0, ByteBuffer, index, 8);
                                            index += 8;
                                            Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_UB1000)), 0, ByteBuffer, index, 8);
                                            index += 8;
                                            break;
                                        }
                                }
                                // One check covers all subtype branches and runs after whichever
                                // record was written.
                                if (index != nd[offset++])
                                {
                                    Debug.LogError("error#93940");
                                    return -1;
                                }
                                break;
                            }
                    }
                }
            }

            // Fill loop for complex objects. It visits them in the same order as the second sizing
            // loop, so offset reaches the matching nd entries.
            for (int i = 0; i < num; i++)
            {
                int prop = getintproperty(i, PROP_TYPE);
                if ((prop == 0) || ((prop & TYPE_COMPLEXOBJECT) == 0))
                {
                    continue;
                }

                switch (prop)
                {
                    case TYPE_CIRCUITBREAKERMODULLE:
                        {
                            uint connexions = 0;
                            getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                            // ck selects the point count and is also stored as the fifth double.
                            int ck = getintproperty(i, PROP_CB_TYPE);
                            if (ck == CB_ASYMMETRIC)
                            {
                                addyo(reason,
                                    i,
                                    ref ByteBuffer,
                                    ref index,
                                    Y_HDACYLINDER,
                                    i,
                                    2,
                                    connexionx,
                                    connexiony,
                                    7,
                                    false);
                            }
                            else
                            {
                                addyo(reason,
                                    i,
                                    ref ByteBuffer,
                                    ref index,
                                    Y_HDACYLINDER,
                                    i,
                                    1,
                                    connexionx,
                                    connexiony,
                                    7,
                                    false);
                            }

                            count++;
                            // Seven doubles totalling 56 bytes, in this order: COMPSURFACE,
                            // TAREAPISTON, VOLDEAD, DEFVOLFLUID, the breaker type, REARM and FAC.
                            Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_CB_COMPSURFACE)), 0, ByteBuffer,
                                index, 8);
                            index += 8;
                            Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_CB_TAREAPISTON)), 0,
                                ByteBuffer, index, 8);
                            index += 8;
                            Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_CB_VOLDEAD)), 0, ByteBuffer,
                                index, 8);
                            index += 8;
                            Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_CB_DEFVOLFLUID)), 0,
                                ByteBuffer, index, 8);
                            index += 8;
                            Array.Copy(BitConverter.GetBytes((double)ck), 0, ByteBuffer, index, 8);
                            index += 8;
                            Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_CB_REARM)), 0, ByteBuffer,
                                index, 8);
                            index += 8;
                            Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_CB_FAC)), 0, ByteBuffer, index,
                                8);
                            index += 8;
                            if (index != nd[offset++])
                            {
                                Debug.LogError("error#30");
                                return -1;
                            }

                            break;
                        }
                    case TYPE_RELIEFNODE:
                        // not in use
                        break;
                    case TYPE_PRESSUREREDUCER:
                        {
                            uint connexions = 0;
                            getmatrixconnexions((uint)i, ref connexions, ref connexionx, ref connexiony, ref technology);
                            int ck = getintproperty(i, PROP_SUBTYPE);
                            // ASI_DDRIVE_SPRINGADJ overrides the matrix count with two points.
                            if (ck == ASI_DDRIVE_SPRINGADJ)
                            {
                                connexions = 2;
                            }

                            addyo(reason,
                                i,
                                ref ByteBuffer,
                                ref index,
                                Y_HPRESSUREREDUCER,
                                i,
                                connexions,
                                connexionx,
                                connexiony,
                                2,
                                false);
                            count++;
                            // Resistance divided by 100000, followed by the subtype as a double.
                            // Example: a resistance of 250000 is stored as 2.5.
                            Array.Copy(BitConverter.GetBytes(getdoubleproperty(i, PROP_RESISTANCE) / 100000),
                                0, ByteBuffer, index, 8);
                            index += 8;
                            Array.Copy(BitConverter.GetBytes((double)ck), 0, ByteBuffer, index, 8);
                            index += 8;
                            if (index != nd[offset++])
                            {
                                Debug.LogError("error#54530");
                                return -1;
                            }
                        }
                        break;
                    case TYPE_STDDIGITAL:
                        {
                            // Each probed state (status 0, 1 and 2) gets its own set of arrays, so
                            // all results are still available when the records are written. The
                            // arrays are indexed by connection number k.
                            double[] in1 = new double[128];
                            double[] out1 = new double[128];
                            int[] w1 = new int[128];
                            double[] in2 = new double[128];
                            double[] out2 = new double[128];
                            int[] w2 = new int[128];

                            double[] in4 = new double[128];
                            double[] out4 = new double[128];
                            int[] w4 = new int[128];
                            int me = getintproperty(i, PROP_STD60_FONC_SYM);
                            int subt = getintproperty(i, PROP_STD60_SUBTYPE);

                            // Position, rotation and size are read so that connection points can
                            // be turned into absolute grid cells.
                            int cx = 0, cy = 0, rota = 0;
                            uint szx = 0, szy = 0;
                            GetObjectPos(i, ref cx, ref cy, ref rota);
                            GetObjectSize(i, ref szx, ref szy);
                            // Size is converted to grid cells by integer division, the same units
                            // as the points passed to rotatepoint_.
                            szx = szx / ASIGRIDX;
                            szy = szy / ASIGRIDY;

                            // Local count holder for getconnexion___; the sizing pass used the
                            // shared nconnexions instead.
                            int[] que = new int[1];
                            asiobjs[i].getconnexion___(ref que, ref connexiontype, ref connexionx, ref connexiony);

                            // Each point is divided by the grid step, rotated within the object's
                            // cell size, then offset by the object position. Example: a point that
                            // lands on cell (2, 1) after rotation, on an object at (10, 5),
                            // becomes (12, 6). These absolute cells overwrite connexionx and
                            // connexiony.
                            for (int k = 0; k < que[0]; k++)
                            {
                                int rx = (int)(connexionx[k] / ASIGRIDX);
                                int ry = (int)(connexiony[k] / ASIGRIDY);

                                rotatepoint_((uint)rota, ref rx, ref ry, szx, szy);

                                rx = rx + cx;
                                ry = ry + cy;

                                connexionx[k] = rx;
                                connexiony[k] = ry;
                            }

                            // The same states are probed as in the sizing pass, in the same order.
                            // w1, w2 and w4 therefore hold the flags counted there.
                            if (me != 0)
                            {
                                // pval is read before probing and later passed to calcpropvalve
                                // together with the subtype and object index.
                                double pval = getdoubleproperty(i, PROP_STD60_HF);
                                setintproperty(i, PROP_STD60_SYMB_SEQ, 2);
                                setintproperty(i, PROP_STD60_STATUS_SYM, 0);
                                asiobjs[i].run___(0, ref in1, ref out1, ref w1);
                                setintproperty(i, PROP_STD60_STATUS_SYM, 1);
                                asiobjs[i].run___(0, ref in2, ref out2, ref w2);
                                switch (subt)
                                {
                                    case 4:
                                    case 6:
                                    case 7:
                                        setintproperty(i, PROP_STD60_STATUS_SYM, 2);
                                        asiobjs[i].run___(0, ref in4, ref out4, ref w4);
                                        break;
                                }

                                // The sequence property is left at 1, as in the sizing pass.
                                setintproperty(i, PROP_STD60_SYMB_SEQ, 1);

                                // For subtypes 0, 2, 3 and 5, the values start at 1e8, 1e8 and 0,
                                // and calcpropvalve may adjust them through its ref parameters.
                                // Only the first two are written, for states 0 and 1.
                                double resmax_valve = default;
                                double resmax_valve2 = default;
                                double resmax_valve3 = default;
                                switch (subt)
                                {
                                    case 0:
                                    case 2:
                                    case 3:
                                    case 5:
                                        resmax_valve = 1e8;
                                        resmax_valve2 = 1e8;
                                        resmax_valve3 = 0;
                                        calcpropvalve(subt, (uint)i, pval, ref resmax_valve, ref resmax_valve2,
                                            ref resmax_valve3);

                                        for (int k = 0; k < que[0]; k++)
                                        {
                                            // For each hydraulic point, one record is written per
                                            // state whose write flag is 2. The trailing double
                                            // tags the state as 0, 1 or 2.
                                            if (connexiontype[k] == ASI_TECHNOLOGY_HYDR)
                                            {
                                                if (w1[k] == 2)
                                                {
                                                    // The record links point k to the point whose index
                                                    // run___ returned in out1[k]. The resistance value
                                                    // and the state tag follow it.
                                                    addyo(
                                                        reason,
                                                        i,
                                                        ref ByteBuffer,
                                                        ref index,
                                                        Y_HRESISTOR,
                                                        i,
                                                        connexionx[k],
                                                        connexiony[k],
                                                        connexionx[(int)out1[k]],
                                                        connexiony[(int)out1[k]],
                                                        2,
                                                        true);
                                                    count++;
                                                    Array.Copy(BitConverter.GetBytes(resmax_valve), 0, ByteBuffer, index, 8);
                                                    index += 8;
                                                    Array.Copy(BitConverter.GetBytes(0.0), 0, ByteBuffer, index, 8);
                                                    index += 8;
                                                    // Each record is checked on its own, because one
                                                    // object can produce several nd entries.
                                                    if (index != nd[offset++])
                                                    {
                                                        Debug.LogError("error#4564215");
                                                        return -1;
                                                    }
                                                }

                                                // State 1 record for the same point, tagged 1.0 and
                                                // carrying resmax_valve2.
                                                if (w2[k] == 2)
                                                {
                                                    addyo(reason, i, ref ByteBuffer, ref index, Y_HRESISTOR, i,
                                                        connexionx[k], connexiony[k], connexionx[(int)out2[k]],
                                                        connexiony[(int)out2[k]], 2, true);
                                                    count++;
                                                    Array.Copy(BitConverter.GetBytes(resmax_valve2), 0, ByteBuffer, index, 8);
                                                    index += 8;
                                                    Array.Copy(BitConverter.GetBytes(1.0), 0, ByteBuffer, index, 8);
                                                    index += 8;
                                                    if (index != nd[offset++])
                                                    {
                                                        Debug.LogError("error#148128");
                                                        return -1;
                                                    }
                                                }
                                            }
                                        }

                                        break;
                                    // Subtype 1 writes no record.
                                    case 1:
                                        break;
                                    case 4:
                                    case 6:
                                    case 7:
                                        // Three-state subtypes start all three values at 1e8.
                                        // resmax_valve6 belongs to state 2.
                                        double resmax_valve4 = 1e8;
                                        double resmax_valve5 = 1e8;
                                        double resmax_valve6 = 1e8;
                                        calcpropvalve(subt, (uint)i, pval, ref resmax_valve4, ref resmax_valve5,
                                            ref resmax_valve6);

                                        for (int k = 0; k < que[0]; k++)
                                        {
                                            if (connexiontype[k] == ASI_TECHNOLOGY_HYDR)
                                            {
                                                if (w1[k] == 2)
                                                {
                                                    addyo(reason, i, ref ByteBuffer, ref index, Y_HRESISTOR, i,
                                                        connexionx[k], connexiony[k], connexionx[(int)out1[k]],
                                                        connexiony[(int)out1[k]], 2, true);
                                                    count++;
                                                    Array.Copy(BitConverter.GetBytes(resmax_valve4), 0, ByteBuffer, index, 8);
                                                    index += 8;
                                                    Array.Copy(BitConverter.GetBytes(0.0), 0, ByteBuffer, index, 8);
                                                    index += 8;
                                                    if (index != nd[offset++])
                                                    {
                                                        Debug.LogError("error#882473");
                                                        return -1;
                                                    }
                                                }

                                                if (w2[k] == 2)
                                                {
                                                    addyo(reason, i, ref ByteBuffer, ref index, Y_HRESISTOR, i,
                                                        connexionx[k], connexiony[k], connexionx[(int)out2[k]],
                                                        connexiony[(int)out2[k]], 2, true);
                                                    count++;
                                                    Array.Copy(BitConverter.GetBytes(resmax_valve5), 0, ByteBuffer, index, 8);
                                                    index += 8;
                                                    Array.Copy(BitConverter.GetBytes(1.0), 0, ByteBuffer, index, 8);
                                                    index += 8;
                                                    if (index != nd[offset++])
                                                    {
                                                        Debug.LogError("error#149128");
                                                        return -1;
                                                    }
                                                }

                                                // Third state, present only for these subtypes and
                                                // tagged 2.0. It follows the state 0 and state 1
                                                // records of the same point.
                                                if (w4[k] == 2)
                                                {
                                                    addyo(reason, i, ref ByteBuffer, ref index, Y_HRESISTOR, i,
                                                        connexionx[k], connexiony[k], connexionx[(int)out4[k]],
                                                        connexiony[(int)out4[k]], 2, true);
                                                    count++;
                                                    Array.Copy(BitConverter.GetBytes(resmax_valve6), 0, ByteBuffer, index, 8);
                                                    index += 8;
                                                    Array.Copy(BitConverter.GetBytes(2.0), 0, ByteBuffer, index, 8);
                                                    index += 8;
                                                    if (index != nd[offset++])
                                                    {
                                                        Debug.LogError("error#148428");
                                                        return -1;
                                                    }
                                                }
                                            }
                                        }

                                        break;
                                    // Subtype 8 writes no record.
                                    case 8:
                                        break;
                                }
                            }
                            else
                            {
                                // Plain objects are run once into in1, out1 and w1 without
                                // changing symbol properties. This matches the single probe in the
                                // sizing pass.
                                asiobjs[i].run___(0, ref in1, ref out1, ref w1);
                                getintproperty(i, PROP_STD60_FONC_SYM);
                                for (int k = 0; k < que[0]; k++)
                                {
                                    // The plain path writes one wire link per flagged hydraulic point,
                                    // mirroring the 40-byte entries from the sizing pass.
                                    if (connexiontype[k] == ASI_TECHNOLOGY_HYDR && w1[k] == 2)
                                    {
                                        // A wire from point k to the partner given by out1[k],
                                        // with no trailing data. It fits the 40 bytes counted per
                                        // flagged point.
                                        addyo(reason,
                                            i,
                                            ref ByteBuffer,
                                            ref index,
                                            Y_HWIRE,
                                            i,
                                            connexionx[k],
                                            connexiony[k],
                                            connexionx[(int)out1[k]],
                                            connexiony[(int)out1[k]],
                                            0,
                                            true);
                                        count++;
                                        if (index != nd[offset++])
                                        {
                                            Debug.LogError("error#895473");
                                            return -1;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                }
            }

            // After both fill loops, the records written must equal the records counted. A
            // difference returns -101 before the length is checked.
            if (count != size)
            {
                Debug.LogError("inityengine error #101");
                return -101;
            }

            // index is the total number of bytes written, including the 20-byte header. It must
            // equal the length already stored in the header.
            if (nd_count != index)
            {
                Debug.LogError("inityengine error #100");
                return -100;
            }

            // Only the first index bytes are sent, even when ByteBuffer is longer from an earlier
            // call.
            writepipeclient((uint)index, ByteBuffer);
            // yphase is set only after a successful send; every earlier return leaves it
            // unchanged.
            yphase = 1;
            return 0;
        }
    }
}
