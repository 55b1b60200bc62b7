/*
 * Turns the public fields of message structures into readable debug-log text by walking them with
 * reflection. Append writes one "path = value" line per leaf field, extending a dotted prefix as
 * it descends into nested structs. AppendShort writes a compact one-line form with numbered labels
 * and braces around nested structs, and it passes a running counter through the recursion by ref.
 * Both honour the same attributes: a log check that lets the object hide marked fields, a name
 * override, and a union switch that picks one member of a nested union from a sibling field's
 * value. Fixed-size buffers are read element by element through a pinned handle, and two tables
 * turn transaction type and code pairs into descriptions for the long form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Holds only static methods and two read-only tables, so the class keeps no state between
    /// calls; the compact form's field counter lives in the caller's variable and is passed in by
    /// ref.
    /// </summary>
    static class DebugLogHelper
    {
        /// <summary>
        /// Writes the first size elements of a boxed fixed-size buffer as a comma-separated list
        /// and ends the line. Short and byte elements are read through a raw pointer; any other
        /// element type prints only the type name, once. Example: a byte buffer of length 3 holding
        /// 1, 2 and 3 gives "1, 2, 3" followed by a line break, which completes a line that the
        /// caller began with "name = ".
        /// </summary>
        private static void Append(this StringBuilder stringBuilder, object value, Type type, int size)
        {
            // Pinning stops the garbage collector from moving the boxed struct while raw pointers
            // into it are read; the handle is released only after the text is built.
            var vHandle = GCHandle.Alloc(value, GCHandleType.Pinned);
            unsafe
            {
                // The pointer type must match the element width, because ptr[j] steps by
                // sizeof(short) or sizeof(byte). A wider element type would be read at the wrong
                // offsets, which is why only these two types are read out.
                if (type == typeof(short))
                {
                    var ptr = (short*)vHandle.AddrOfPinnedObject();
                    for (var j = 0; j < size; j++)
                    {
                        stringBuilder.AppendFormat("{0}, ", ptr[j]);
                    }
                }
                else if (type == typeof(byte))
                {
                    var ptr = (byte*)vHandle.AddrOfPinnedObject();
                    for (var j = 0; j < size; j++)
                    {
                        stringBuilder.AppendFormat("{0}, ", ptr[j]);
                    }
                }
                else
                {
                    // Unknown element types still end with ", ", so the two-character trim below
                    // works the same way on every branch.
                    stringBuilder.AppendFormat("{0}, ", type);
                }
            }
            // Every branch leaves a trailing ", " separator, so removing two characters drops the
            // last separator before the line break is added.
            stringBuilder.Remove(stringBuilder.Length - 2, 2);
            stringBuilder.AppendLine();
            // Freed only after the last pointer read; freeing earlier would let the buffer move
            // while it is still being read.
            vHandle.Free();
        }

        /// <summary>
        /// Long, multi-line dump. Each leaf field becomes its own "path = value" line. Nested
        /// structs are walked recursively with the prefix extended by the field name and a dot, so
        /// a field c inside field b prints as "b.c = ...". The default empty prefix gives top-level
        /// fields their bare names. obj must not be null, because its runtime type drives the walk.
        /// </summary>
        public static void Append(StringBuilder stringBuilder, object obj, string prefix = "")
        {
            // GetFields without binding flags returns public fields only, so private fields never
            // reach the log. Output order follows the order that reflection returns.
            foreach (var fieldInfo in obj.GetType().GetFields())
            {
                // The check runs on the whole object, not on each field. When obj's Check()
                // returns false, every field marked with FieldLogCheckAttribute is skipped
                // together. An object with a marked field must implement IFieldLogCheck, or this
                // cast throws.
                if (fieldInfo.GetCustomAttributes(typeof(FieldLogCheckAttribute), false).Length > 0 &&
                    !((IFieldLogCheck)obj).Check())
                {
                    continue;
                }
                var fieldName = prefix + fieldInfo.Name;
                // A FieldNameAttribute replaces only this field's own name. The prefix from
                // enclosing fields is kept, so a renamed field x inside b prints as "b.<new
                // name>".
                var fieldNameAttributes = fieldInfo.GetCustomAttributes(typeof(FieldNameAttribute), false);
                if (fieldNameAttributes.Length > 0)
                {
                    fieldName = prefix + ((FieldNameAttribute)fieldNameAttributes[0]).fieldName;
                }
                var value = fieldInfo.GetValue(obj);
                var type = fieldInfo.FieldType;
                // Primitive values print with their default ToString, so a byte field holding 7
                // gives "name = 7".
                if (type.IsPrimitive)
                {
                    stringBuilder.AppendLine($"{fieldName} = {value}");
                }
                else if (type == typeof(CodeMap) && obj is CC_TRGR cc_trgr)
                {
                    // The description depends on both the transaction type and the code, so the
                    // key is the pair read from the same CC_TRGR instance. When the pair is not in
                    // the table, text stays null and the line shows only the hex number, for
                    // example "name =  (0x1F)".
                    CodeMapInfo.TryGetValue(Tuple.Create(cc_trgr.tran_type, cc_trgr.code_map), out var text);
                    stringBuilder.AppendLine($"{fieldName} = {text} (0x{Convert.ToInt32(value):X})");
                }
                else if (type == typeof(TranCode) && obj is SCPReplyTransaction scpReplyTransaction)
                {
                    // Same pair lookup as above, but for reply transactions. It uses the reply's
                    // own tran_type and tran_code against TranCodeInfo, and a miss also leaves
                    // only the hex code in the text.
                    TranCodeInfo.TryGetValue(Tuple.Create(scpReplyTransaction.tran_type, scpReplyTransaction.tran_code), out var text);
                    stringBuilder.AppendLine($"{fieldName} = {text} (0x{Convert.ToInt32(value):X})");
                }
                else if (type.IsEnum)
                {
                    // Other enums show the member name followed by the numeric value, for example
                    // "mode = On (1)". For a non-flags enum value with no named member, ToString
                    // gives the number, so the number appears twice.
                    stringBuilder.AppendLine($"{fieldName} = {value} ({Convert.ToInt32(value)})");
                }
                else if (fieldInfo.FieldType.Name.EndsWith("FixedBuffer"))
                {
                    // A fixed-size buffer field has a nested struct type whose name ends in
                    // FixedBuffer. The field carries a FixedBufferAttribute that gives the element
                    // type and the length. Without that attribute nothing at all is written for
                    // the field, not even its name.
                    var fixedBufferAttributes = fieldInfo.GetCustomAttributes(typeof(FixedBufferAttribute), false);
                    if (fixedBufferAttributes.Length > 0)
                    {
                        var attribute = (FixedBufferAttribute)fixedBufferAttributes[0];
                        stringBuilder.AppendFormat("{0} = ", fieldName);
                        // This resolves to the private extension above, because no StringBuilder
                        // overload takes (object, Type, int). The element list and its line break
                        // finish the line started with the field name.
                        stringBuilder.Append(value, attribute.ElementType, attribute.Length);
                    }
                }
                else
                {
                    // Any remaining field type is treated as a nested struct. When the field has a
                    // UnionSwitchAttribute, a sibling field named in the attribute holds a
                    // discriminator. Only the nested member whose UnionFieldAttribute ID equals
                    // that discriminator is printed, because the union's other members overlay the
                    // same data.
                    var attributes = fieldInfo.GetCustomAttributes(typeof(UnionSwitchAttribute), false);
                    if (attributes.Length > 0)
                    {
                        var switchFieldName = ((UnionSwitchAttribute)attributes[0]).fieldName;
                        // The switch field must be a public field of obj whose value converts to
                        // int. If the attribute names a field that does not exist, GetField
                        // returns null and this line throws.
                        var id = Convert.ToInt32(obj.GetType().GetField(switchFieldName).GetValue(obj));
                        // Takes the first member whose UnionFieldAttribute list contains the ID.
                        // Example: a discriminator of 3 with members a (ID 1) and b (ID 3) selects
                        // b. The lambda reuses the attributes variable, which is not read again
                        // after this test.
                        if (value.GetType().GetFields().FirstOrDefault(
                            f => { attributes = f.GetCustomAttributes(typeof(UnionFieldAttribute), false);
                                return attributes.FirstOrDefault(a => ((UnionFieldAttribute)a).ID == id) != null; }) is FieldInfo switchField)
                        {
                            // The selected member's name is added to the path, so its fields print
                            // as "field.member.x".
                            fieldName = $"{fieldName}.{switchField.Name}";
                            value = value.GetType().GetField(switchField.Name).GetValue(value);
                        }
                        else
                        {
                            // If no member carries the discriminator's ID, the whole union field
                            // is left out of the log.
                            continue;
                        }
                    }
                    // Recursing with the extended prefix and a trailing dot writes one line for
                    // each field of the nested value. For a selected union member, its own fields
                    // are printed, not the member as a whole.
                    Append(stringBuilder, value, $"{fieldName}.");
                }
            }
        }

        /// <summary>
        /// Compact form. Writes fields on one line as "label=value " pairs and wraps nested structs
        /// in braces. fieldNo is shared through the recursion by ref, so labels number leaf fields
        /// one after another across nesting levels, and the caller gets back the last number used.
        /// Example starting from 0: a short a=5 and a nested b holding a byte c=7 and an enum
        /// d=On(1) give "1=5 {2=7 3=On(1)}".
        /// </summary>
        public static void AppendShort(StringBuilder stringBuilder, object obj, ref int fieldNo)
        {
            // Decides whether a "label=" prefix is written before the value of the current field.
            var isNewLine = false;
            // Uses the same public-field walk as the long form, so both outputs list fields in the
            // same order.
            foreach (var fieldInfo in obj.GetType().GetFields())
            {
                // The same object-wide check as the long form. Skipped fields never take a number,
                // so the labels stay consecutive over the fields that are shown.
                if (fieldInfo.GetCustomAttributes(typeof(FieldLogCheckAttribute), false).Length > 0 &&
                    !((IFieldLogCheck)obj).Check())
                {
                    continue;
                }
                // Each field that is shown advances the counter here. Container fields give their
                // number back further down, so only leaf fields keep one.
                fieldNo += 1;
                isNewLine = true;
                if (fieldNo % 10 == 0)
                {
                    isNewLine = true;
                }
                // The label is the running number unless a FieldNameAttribute supplies a name. The
                // number is consumed either way, so a named field between fields 1 and 3 leaves
                // label 2 unseen.
                var fieldName = fieldNo.ToString();
                var fieldNameAttributes = fieldInfo.GetCustomAttributes(typeof(FieldNameAttribute), false);
                if (fieldNameAttributes.Length > 0)
                {
                    fieldName = ((FieldNameAttribute)fieldNameAttributes[0]).fieldName;
                    isNewLine = true;
                }

                var value = fieldInfo.GetValue(obj);
                var type = fieldInfo.FieldType;
                // A primitive prints as label=value followed by a space, for example "4=12 ". The
                // trailing space separates it from the next pair.
                if (type.IsPrimitive)
                {
                    if (isNewLine)
                    {
                        stringBuilder.AppendFormat("{0}=", fieldName);
                    }
                    isNewLine = false;
                    stringBuilder.Append($"{value} ");
                }
                else if (type.IsEnum)
                {
                    // An enum prints its name and then its number in parentheses with no space,
                    // for example "5=On(1) ", which keeps each pair free of inner spaces.
                    if (isNewLine)
                    {
                        stringBuilder.AppendFormat("{0}=", fieldName);
                    }
                    isNewLine = false;
                    stringBuilder.Append($"{value}({Convert.ToInt32(value)}) ");
                }
                else if (fieldInfo.FieldType.Name.EndsWith("FixedBuffer"))
                {
                    // A buffer prints as "label=[...] ". Element type and length come from the
                    // FixedBufferAttribute, as in the long form.
                    var fixedBufferAttributes = fieldInfo.GetCustomAttributes(typeof(FixedBufferAttribute), false);
                    if (isNewLine)
                    {
                        stringBuilder.AppendFormat("{0}=", fieldName);
                    }
                    // The brackets are written even when the attribute is missing, so such a field
                    // still shows as "label=[] ".
                    stringBuilder.Append("[");
                    if (fixedBufferAttributes.Length > 0)
                    {
                        isNewLine = false;
                        var attribute = (FixedBufferAttribute)fixedBufferAttributes[0];
                        // The element writer trims its own trailing separator and then ends with a
                        // line break. The two characters removed after it are therefore that line
                        // break when it is \r\n, which keeps the compact output on one line, for
                        // example "[1, 2, 3] ".
                        stringBuilder.Append(value, attribute.ElementType, attribute.Length);
                        //Remove last ", "
                        stringBuilder.Remove(stringBuilder.Length - 2, 2);
                    }
                    // The closing bracket is followed by a space, matching the separator pattern
                    // of the other pairs.
                    stringBuilder.Append("] ");
                    isNewLine = true;
                }
                else
                {
                    // Containers do not keep a number. Undoing the increment means the first leaf
                    // inside this field gets the number this field briefly held.
                    fieldNo -= 1;
                    // Selects a union member the same way as the long form. Here the member's name
                    // is not shown, because the compact form marks nesting only with braces.
                    var attributes = fieldInfo.GetCustomAttributes(typeof(UnionSwitchAttribute), false);
                    if (attributes.Length > 0)
                    {
                        var switchFieldName = ((UnionSwitchAttribute)attributes[0]).fieldName;
                        var id = Convert.ToInt32(obj.GetType().GetField(switchFieldName).GetValue(obj));
                        if (value.GetType().GetFields().FirstOrDefault(
                            f => { attributes = f.GetCustomAttributes(typeof(UnionFieldAttribute), false);
                                return attributes.FirstOrDefault(a => ((UnionFieldAttribute)a).ID == id) != null; }) is FieldInfo switchField)
                        {
                            // Only the selected member's value is descended into. The
                            // discriminator field itself is printed separately, as an ordinary
                            // sibling.
                            value = value.GetType().GetField(switchField.Name).GetValue(value);
                        }
                        else
                        {
                            // With no matching member the field writes nothing, and its number has
                            // already been given back.
                            continue;
                        }
                    }
                    // The braces group the nested pairs. Numbering continues through them because
                    // the same fieldNo variable is passed down by ref.
                    stringBuilder.Append("{");
                    AppendShort(stringBuilder, value, ref fieldNo);
                    // The nested call leaves a trailing space after its last pair. Removing one
                    // character before the closing brace gives "{2=7 3=On(1)}" rather than "{2=7
                    // 3=On(1) }".
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                    stringBuilder.Append("}");
                }
            }
        }

        /// <summary>
        /// Descriptions for CodeMap values, keyed by transaction type and code together because the
        /// same code reads differently under different types. It is consulted only for CodeMap
        /// fields of a CC_TRGR. Tuple keys compare by their components, so a pair created at lookup
        /// time finds its entry. Adding a pair that is already present makes the initializer's Add
        /// throw when the class is first used, which leaves every member of the class unusable.
        /// </summary>
        public static readonly Dictionary<Tuple<TransactionType, CodeMap>, String> CodeMapInfo = new Dictionary<Tuple<TransactionType, CodeMap>, String>()
        {
            { Tuple.Create((TransactionType)0x7, CodeMap.CoS_Disconnected), "Disconnected (from an input point ID)" },
            { Tuple.Create((TransactionType)0x7, CodeMap.CoS_Unknown), "Unknown (off-line): no report from the ID" },
            { Tuple.Create((TransactionType)0x7, CodeMap.CoS_Secure), "Secure (or de-activate relay)" },
            { Tuple.Create((TransactionType)0x7, CodeMap.CoS_Alarm), "Alarm (or activated relay: perm or temp)" },
            { Tuple.Create((TransactionType)0x7, CodeMap.CoS_Fault), "Fault" },
            { Tuple.Create((TransactionType)0x7, CodeMap.CoS_ExitProggess), "Exit delay in progress" },
            { Tuple.Create((TransactionType)0x7, CodeMap.CoS_EntryProgress), "Entry delay in progress" },
            { Tuple.Create((TransactionType)0xC, CodeMap.CoS_Disconnected), "Became inactive" },
            { Tuple.Create((TransactionType)0xC, CodeMap.CoS_Unknown), "Became active" },
            { Tuple.Create((TransactionType)0x6, CodeMap.CardID_RequestGrantedFullTestUsed), "Request granted: full test, used" },
        };

        /// <summary>
        /// Descriptions for reply transaction codes, keyed by transaction type and code and used
        /// only for TranCode fields of SCPReplyTransaction. Several type values repeat the same set
        /// of wordings, so each type needs its own entries, and a pair that is not listed logs only
        /// the hex code. Some texts contain \r\n, so those descriptions break across lines in the
        /// long output. Duplicate pairs make the initializer throw, as with the table above.
        /// </summary>
        public static readonly Dictionary<Tuple<TransactionType, TranCode>, String> TranCodeInfo = new Dictionary<Tuple<TransactionType, TranCode>, String>()
        {
            { Tuple.Create((TransactionType)0x01, (TranCode)0x01), "SCP power-up diagnostics" },
            { Tuple.Create((TransactionType)0x01, (TranCode)0x02), "host communications off-line" },
            { Tuple.Create((TransactionType)0x01, (TranCode)0x03), "host communications on-line" },
            { Tuple.Create((TransactionType)0x01, (TranCode)0x04), "Transaction count exceeds the preset limit" },
            { Tuple.Create((TransactionType)0x02, (TranCode)0x01), "communication disabled (result of host command)" },
            { Tuple.Create((TransactionType)0x02, (TranCode)0x02), "off-line: timeout (no/bad response from unit) " },
            { Tuple.Create((TransactionType)0x02, (TranCode)0x03), "off-line: invalid identification from SIO" },
            { Tuple.Create((TransactionType)0x02, (TranCode)0x04), "off-line: command too long" },
            { Tuple.Create((TransactionType)0x02, (TranCode)0x05), "on-line: normal connection" },
            { Tuple.Create((TransactionType)0x02, (TranCode)0x06), "hexLoad report: ser_num is address loaded (-1 = last record)" },
            { Tuple.Create((TransactionType)0x03, (TranCode)0x01), "Access Denied, Invalid Card Format" },
            { Tuple.Create((TransactionType)0x04, (TranCode)0x01), "Access Denied, Invalid Card Format, forward read" },
            { Tuple.Create((TransactionType)0x04, (TranCode)0x02), "Access Denied, Invalid Card Format, reverse read" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x01), "Request rejected: access point \"locked\"" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x02), "Request accepted: access point \"unlocked\"" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x03), "Request rejected: invalid facility code" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x04), "Request rejected: invalid facility code extension" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x05), "Request rejected: not in card file" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x06), "Request rejected: invalid issue code" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x07), "Request granted: facility code verified, not used" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x08), "Request granted: facility code verified, door used" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x09), "Access denied - asked for host approval, then timed out" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x0A), "Reporting that this card is \"about to get access granted\"" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x0B), "Access denied count exceeded" },
            { Tuple.Create((TransactionType)0x05, (TranCode)0x0C), "Access denied - asked for host approval, then host denied" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x01), "Request rejected: de-activated card" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x02), "Request rejected: before activation date" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x03), "Request rejected: after expiration date" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x04), "Request rejected: invalid time" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x05), "Request rejected: invalid PIN" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x06), "Request rejected: anti-passback violation" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x07), "Request granted: APB violation, not used" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x08), "Request granted: APB violation, used" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x09), "Request rejected: duress code detected" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x0A), "Request granted: duress, used" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x0B), "Request granted: duress, not used" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x0C), "Request granted: full test, not used" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x0D), "Request granted: full test, used" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x0E), "Request denied: never allowed at this reader (all Tz's = 0)" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x0F), "Request denied: no second card presented" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x10), "Request denied: occupancy limit reached" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x11), "Request denied: the area is NOT enabled" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x12), "Request denied: use limit" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x13), "Request denied: unauthorized assets" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x14), "Request denied: biometric verification error" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x15), "Granting access: used/not used transaction will follow" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x16), "Request rejected: failed the bio test: no bio record" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x17), "Request rejected: failed the bio test: no bio device" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x18), "Request rejected: no escort card presented" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x19), "Reserved" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x1A), "Reserved" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x1B), "Reserved" },
            { Tuple.Create((TransactionType)0x06, (TranCode)0x1C), "Request rejected: no asset present – asset is required " },
            { Tuple.Create((TransactionType)0x07, (TranCode)0x00), "None" },
            { Tuple.Create((TransactionType)0x07, (TranCode)0x01), "Disconnected (from an input point ID)" },
            { Tuple.Create((TransactionType)0x07, (TranCode)0x02), "Unknown (off-line): no report from the ID" },
            { Tuple.Create((TransactionType)0x07, (TranCode)0x03), "Secure (or de-activate relay)" },
            { Tuple.Create((TransactionType)0x07, (TranCode)0x04), "Alarm (or activated relay: perm or temp)" },
            { Tuple.Create((TransactionType)0x07, (TranCode)0x05), "Fault" },
            { Tuple.Create((TransactionType)0x07, (TranCode)0x06), "Exit delay in progress" },
            { Tuple.Create((TransactionType)0x07, (TranCode)0x07), "Entry delay in progress" },
            { Tuple.Create((TransactionType)0x08, (TranCode)0x01), "Exit cycle: door use not verified" },
            { Tuple.Create((TransactionType)0x08, (TranCode)0x02), "Exit cycle: door not used" },
            { Tuple.Create((TransactionType)0x08, (TranCode)0x03), "Exit cycle: door used" },
            { Tuple.Create((TransactionType)0x08, (TranCode)0x04), "Host initiated request: door use not verified" },
            { Tuple.Create((TransactionType)0x08, (TranCode)0x05), "Host initiated request: door not used" },
            { Tuple.Create((TransactionType)0x08, (TranCode)0x06), "Host initiated request: door used" },
            { Tuple.Create((TransactionType)0x09, (TranCode)0x01), "Disconnected" },
            { Tuple.Create((TransactionType)0x09, (TranCode)0x02), "Unknown _RS bits: last known status" },
            { Tuple.Create((TransactionType)0x09, (TranCode)0x03), "Secure" },
            { Tuple.Create((TransactionType)0x09, (TranCode)0x04), "Alarm (forced, held open or both)" },
            { Tuple.Create((TransactionType)0x09, (TranCode)0x05), "Fault (Fault type is encoded in door_status byte)" },
            { Tuple.Create((TransactionType)0x0A, (TranCode)0x01), "Cancel procedure (abort delay)" },
            { Tuple.Create((TransactionType)0x0A, (TranCode)0x02), "Execute procedure (start new)" },
            { Tuple.Create((TransactionType)0x0A, (TranCode)0x03), "Resume procedure, if paused" },
            { Tuple.Create((TransactionType)0x0A, (TranCode)0x04), "Execute procedure with prefix 256 actions" },
            { Tuple.Create((TransactionType)0x0A, (TranCode)0x05), "Execute procedure with prefix 512 actions" },
            { Tuple.Create((TransactionType)0x0A, (TranCode)0x06), "Execute procedure with prefix 1024 actions" },
            { Tuple.Create((TransactionType)0x0A, (TranCode)0x07), "Resume procedure with prefix 256 actions" },
            { Tuple.Create((TransactionType)0x0A, (TranCode)0x08), "Resume procedure with prefix 512 actions" },
            { Tuple.Create((TransactionType)0x0A, (TranCode)0x09), "Resume procedure with prefix 1024 actions" },
            { Tuple.Create((TransactionType)0x0A, (TranCode)0x0A), "Command was issued to procedure with no actions" },
            { Tuple.Create((TransactionType)0x0B, (TranCode)0x01), "Command entered by the user" },
            { Tuple.Create((TransactionType)0x0C, (TranCode)0x01), "Became inactive" },
            { Tuple.Create((TransactionType)0x0C, (TranCode)0x02), "Became active" },
            { Tuple.Create((TransactionType)0x0D, (TranCode)0x01), "Disabled" },
            { Tuple.Create((TransactionType)0x0D, (TranCode)0x02), "Unlocked" },
            { Tuple.Create((TransactionType)0x0D, (TranCode)0x03), "Locked (exit request enabled)" },
            { Tuple.Create((TransactionType)0x0D, (TranCode)0x04), "Facility code only" },
            { Tuple.Create((TransactionType)0x0D, (TranCode)0x05), "Card only" },
            { Tuple.Create((TransactionType)0x0D, (TranCode)0x06), "PIN only" },
            { Tuple.Create((TransactionType)0x0D, (TranCode)0x07), "Card and PIN" },
            { Tuple.Create((TransactionType)0x0D, (TranCode)0x08), "PIN or card" },
            { Tuple.Create((TransactionType)0x0E, (TranCode)0x01), "First disarm command executed" },
            { Tuple.Create((TransactionType)0x0E, (TranCode)0x02), "Subsequent disarm command executed" },
            { Tuple.Create((TransactionType)0x0E, (TranCode)0x03), "Override command: armed" },
            { Tuple.Create((TransactionType)0x0E, (TranCode)0x04), "Override command: disarmed" },
            { Tuple.Create((TransactionType)0x0E, (TranCode)0x05), "Force arm command, MPG armed" },
            { Tuple.Create((TransactionType)0x0E, (TranCode)0x06), "Force arm command, MPG not armed" },
            { Tuple.Create((TransactionType)0x0E, (TranCode)0x07), "Standard arm command, MPG armed" },
            { Tuple.Create((TransactionType)0x0E, (TranCode)0x08), "Standard arm command, MPG did not arm" },
            { Tuple.Create((TransactionType)0x0E, (TranCode)0x09), "Standard arm command, MPG still armed" },
            { Tuple.Create((TransactionType)0x0E, (TranCode)0x0A), "Override arm command, MPG armed" },
            { Tuple.Create((TransactionType)0x0E, (TranCode)0x0B), "Override arm command, MPG did not arm" },
            { Tuple.Create((TransactionType)0x0F, (TranCode)0x01), "area disabled" },
            { Tuple.Create((TransactionType)0x0F, (TranCode)0x02), "area enabled" },
            { Tuple.Create((TransactionType)0x0F, (TranCode)0x03), "occupancy count reached zero" },
            { Tuple.Create((TransactionType)0x0F, (TranCode)0x04), "occupancy count reached the \"downward-limit\"" },
            { Tuple.Create((TransactionType)0x0F, (TranCode)0x05), "occupancy count reached the \"upward-limit\" " },
            { Tuple.Create((TransactionType)0x0F, (TranCode)0x06), "occupancy count reached the \"max-occupancy-limit\"" },
            { Tuple.Create((TransactionType)0x0F, (TranCode)0x07), "multi-occupancy mode changed" },
            { Tuple.Create((TransactionType)0x10, (TranCode)0x01), "no access request, no card" },
            { Tuple.Create((TransactionType)0x10, (TranCode)0x02), "no temp buffer to queue asset" },
            { Tuple.Create((TransactionType)0x10, (TranCode)0x03), "timeout, no card event" },
            { Tuple.Create((TransactionType)0x10, (TranCode)0x04), "have card, asset not in database" },
            { Tuple.Create((TransactionType)0x10, (TranCode)0x05), "have card, card is owner" },
            { Tuple.Create((TransactionType)0x10, (TranCode)0x06), "have card, card has class rights" },
            { Tuple.Create((TransactionType)0x10, (TranCode)0x07), "have card, card has no rights " },
            { Tuple.Create((TransactionType)0x10, (TranCode)0x08), "sent a TamperSet" },
            { Tuple.Create((TransactionType)0x11, (TranCode)0x01), "Verify/enroll operation failed, no card data available, no template \r\ndata available" },
            { Tuple.Create((TransactionType)0x11, (TranCode)0x02), "Verify/enroll operation completed, no card data available, have \r\ntemplate data" },
            { Tuple.Create((TransactionType)0x11, (TranCode)0x03), "Verify operation failed, have card data, no template data available" },
            { Tuple.Create((TransactionType)0x11, (TranCode)0x04), "Verify operation completed, did not pass, have card data, have \r\ntemplate data" },
            { Tuple.Create((TransactionType)0x11, (TranCode)0x05), "Verify operation completed, passed, have card data, have template \r\ndata" },
            { Tuple.Create((TransactionType)0x11, (TranCode)0x06), "Enroll operation complete" },
            { Tuple.Create((TransactionType)0x12, (TranCode)0x01), "" },
            { Tuple.Create((TransactionType)0x12, (TranCode)0x02), "" },
            { Tuple.Create((TransactionType)0x12, (TranCode)0x03), "" },
            { Tuple.Create((TransactionType)0x12, (TranCode)0x04), "" },
            { Tuple.Create((TransactionType)0x13, (TranCode)0x01), "" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x01), "Request rejected: access point \"locked\"" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x02), "Request accepted: access point \"unlocked\"" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x03), "Request rejected: invalid facility code" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x04), "Request rejected: invalid facility code extension" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x05), "Request rejected: not in card file" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x06), "Request rejected: invalid issue code" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x07), "Request granted: facility code verified, not used" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x08), "Request granted: facility code verified, door used" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x09), "Access denied - asked for host approval, then timed out" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x0A), "Reporting that this card is \"about to get access granted\"" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x0B), "Access denied count exceeded" },
            { Tuple.Create((TransactionType)0x15, (TranCode)0x0C), "Access denied - asked for host approval, then host denied" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x01), "Request rejected: de-activated card" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x02), "Request rejected: before activation date" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x03), "Request rejected: after expiration date" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x04), "Request rejected: invalid time" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x05), "Request rejected: invalid PIN" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x06), "Request rejected: anti-passback violation" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x07), "Request granted: APB violation, not used" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x08), "Request granted: APB violation, used" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x09), "Request rejected: duress code detected" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x0A), "Request granted: duress, used" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x0B), "Request granted: duress, not used" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x0C), "Request granted: full test, not used" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x0D), "Request granted: full test, used" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x0E), "Request denied: never allowed at this reader (all Tz's = 0)" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x0F), "Request denied: no second card presented" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x10), "Request denied: occupancy limit reached" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x11), "Request denied: the area is NOT enabled" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x12), "Request denied: use limit" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x13), "Request denied: unauthorized assets" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x14), "Request denied: biometric verification error" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x15), "Granting access: used/not used transaction will follow" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x16), "Request rejected: failed the bio test: no bio record" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x17), "Request rejected: failed the bio test: no bio device" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x18), "Request rejected: no escort card presented" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x19), "Reserved" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x1A), "Reserved" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x1B), "Reserved" },
            { Tuple.Create((TransactionType)0x16, (TranCode)0x1C), "Request rejected: no asset present – asset is required " },
            { Tuple.Create((TransactionType)0x20, (TranCode)0x01), "no access request, no card" },
            { Tuple.Create((TransactionType)0x20, (TranCode)0x02), "no temp buffer to queue asset" },
            { Tuple.Create((TransactionType)0x20, (TranCode)0x03), "timeout, no card event" },
            { Tuple.Create((TransactionType)0x20, (TranCode)0x04), "have card, asset not in database" },
            { Tuple.Create((TransactionType)0x20, (TranCode)0x05), "have card, card is owner" },
            { Tuple.Create((TransactionType)0x20, (TranCode)0x06), "have card, card has class rights" },
            { Tuple.Create((TransactionType)0x20, (TranCode)0x07), "have card, card has no rights " },
            { Tuple.Create((TransactionType)0x20, (TranCode)0x08), "sent a TamperSet" },
            { Tuple.Create((TransactionType)0x21, (TranCode)0x01), "Verify/enroll operation failed, no card data available, no template \r\ndata available" },
            { Tuple.Create((TransactionType)0x21, (TranCode)0x02), "Verify/enroll operation completed, no card data available, have \r\ntemplate data" },
            { Tuple.Create((TransactionType)0x21, (TranCode)0x03), "Verify operation failed, have card data, no template data available" },
            { Tuple.Create((TransactionType)0x21, (TranCode)0x04), "Verify operation completed, did not pass, have card data, have \r\ntemplate data" },
            { Tuple.Create((TransactionType)0x21, (TranCode)0x05), "Verify operation completed, passed, have card data, have template \r\ndata" },
            { Tuple.Create((TransactionType)0x21, (TranCode)0x06), "Enroll operation complete" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x01), "Request rejected: access point \"locked\"" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x02), "Request accepted: access point \"unlocked\"" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x03), "Request rejected: invalid facility code" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x04), "Request rejected: invalid facility code extension" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x05), "Request rejected: not in card file" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x06), "Request rejected: invalid issue code" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x07), "Request granted: facility code verified, not used" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x08), "Request granted: facility code verified, door used" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x09), "Access denied - asked for host approval, then timed out" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x0A), "Reporting that this card is \"about to get access granted\"" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x0B), "Access denied count exceeded" },
            { Tuple.Create((TransactionType)0x25, (TranCode)0x0C), "Access denied - asked for host approval, then host denied" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x01), "Request rejected: de-activated card" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x02), "Request rejected: before activation date" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x03), "Request rejected: after expiration date" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x04), "Request rejected: invalid time" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x05), "Request rejected: invalid PIN" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x06), "Request rejected: anti-passback violation" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x07), "Request granted: APB violation, not used" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x08), "Request granted: APB violation, used" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x09), "Request rejected: duress code detected" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x0A), "Request granted: duress, used" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x0B), "Request granted: duress, not used" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x0C), "Request granted: full test, not used" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x0D), "Request granted: full test, used" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x0E), "Request denied: never allowed at this reader (all Tz's = 0)" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x0F), "Request denied: no second card presented" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x10), "Request denied: occupancy limit reached" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x11), "Request denied: the area is NOT enabled" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x12), "Request denied: use limit" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x13), "Request denied: unauthorized assets" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x14), "Request denied: biometric verification error" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x15), "Granting access: used/not used transaction will follow" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x16), "Request rejected: failed the bio test: no bio record" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x17), "Request rejected: failed the bio test: no bio device" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x18), "Request rejected: no escort card presented" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x19), "Reserved" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x1A), "Reserved" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x1B), "Reserved" },
            { Tuple.Create((TransactionType)0x26, (TranCode)0x1C), "Request rejected: no asset present – asset is required " },
        };
    }
}
