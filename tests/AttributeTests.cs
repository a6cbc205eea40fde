/*
 * Checks that attribute values written through a session's Impl come back unchanged from both the
 * plain and the Desired getters, for scalar and array types. Each test opens its own session in a
 * using block, so it is disposed even when an assertion fails. Array cases go through the
 * RoundTrip helper, which takes the setter and the two getters as delegates. The scalar test also
 * covers the author value, resetting an attribute, and reading under a selector that was never
 * set.
 */
using NationalInstruments.RFmx.InstrMX.Internal;
using Xunit;
using static NationalInstruments.RFmx.InstrMX.Tests.TestSessions;

namespace NationalInstruments.RFmx.InstrMX.Tests
{
    public class AttributeTests
    {
        /// <summary>
        /// Func and Action cannot express a ref parameter, so this delegate gives the array
        /// getters, which may replace the caller's buffer, a type that RoundTrip can accept.
        /// </summary>
        private delegate int GetArray<T>(string selectorString, int attributeId, ref T[] y);

        [Fact]
        public void ScalarAttributesReadBackAsTheyWereSet()
        {
            using (var session = Open())
            {
                var impl = session.Impl;
                // Several values sit past the range of the next smaller signed type, so a sign or
                // width mix-up would change them. For example, 200 does not fit in sbyte, 60000
                // does not fit in short, and 4000000000 does not fit in int. -1L << 40 is
                // -1099511627776, which needs more than 32 bits.
                impl.SetAttributeBool("a", 1, true);
                impl.SetAttributeI8("a", 2, -8);
                impl.SetAttributeU8("a", 3, 200);
                impl.SetAttributeI16("a", 4, -1600);
                impl.SetAttributeU16("a", 5, 60000);
                impl.SetAttributeI32("a", 6, -7);
                impl.SetAttributeU32("a", 7, 4000000000);
                impl.SetAttributeI64("a", 8, -1L << 40);
                impl.SetAttributeF32("a", 9, 1.25f);
                impl.SetAttributeF64("a", 10, -2.5);
                impl.SetAttributeString("a", 11, "text");

                impl.GetAttributeBool("a", 1, out bool b); impl.GetAttributeDesiredBool("a", 1, out bool db);
                impl.GetAttributeI8("a", 2, out sbyte i8); impl.GetAttributeDesiredI8("a", 2, out sbyte di8);
                impl.GetAttributeU8("a", 3, out byte u8); impl.GetAttributeDesiredU8("a", 3, out byte du8);
                impl.GetAttributeI16("a", 4, out short i16); impl.GetAttributeDesiredI16("a", 4, out short di16);
                impl.GetAttributeU16("a", 5, out ushort u16); impl.GetAttributeDesiredU16("a", 5, out ushort du16);
                impl.GetAttributeI32("a", 6, out int i32); impl.GetAttributeDesiredI32("a", 6, out int di32);
                impl.GetAttributeU32("a", 7, out uint u32); impl.GetAttributeDesiredU32("a", 7, out uint du32);
                impl.GetAttributeI64("a", 8, out long i64); impl.GetAttributeDesiredI64("a", 8, out long di64);
                impl.GetAttributeF32("a", 9, out float f32); impl.GetAttributeDesiredF32("a", 9, out float df32);
                impl.GetAttributeF64("a", 10, out double f64); impl.GetAttributeDesiredF64("a", 10, out double df64);
                impl.GetAttributeString("a", 11, out string text); impl.GetAttributeDesiredString("a", 11, out string dtext);
                // Attribute 6 under selector "a" was just set by the caller, and the test expects
                // an author value of 1 for it.
                impl.GetAttributeAuthor("a", 6, out int setByCaller);
                // ResetAttribute takes the property-id enum, so the plain number is cast to it.
                impl.ResetAttribute("a", (RFmxInstrMXPropertyId)6);
                impl.GetAttributeI32("a", 6, out int afterReset);
                impl.GetAttributeAuthor("a", 6, out int authorAfterReset);
                // Selector "b" was never written, so getting 0 here shows that values are kept per
                // selector and not per attribute id alone.
                impl.GetAttributeI32("b", 6, out int otherSelector);

                Assert.True(b && db);
                Assert.Equal((sbyte)-8, i8); Assert.Equal(i8, di8);
                Assert.Equal((byte)200, u8); Assert.Equal(u8, du8);
                Assert.Equal((short)-1600, i16); Assert.Equal(i16, di16);
                Assert.Equal((ushort)60000, u16); Assert.Equal(u16, du16);
                Assert.Equal(-7, i32); Assert.Equal(i32, di32);
                Assert.Equal(4000000000, u32); Assert.Equal(u32, du32);
                Assert.Equal(-1L << 40, i64); Assert.Equal(i64, di64);
                Assert.Equal(1.25f, f32); Assert.Equal(f32, df32);
                Assert.Equal(-2.5, f64); Assert.Equal(f64, df64);
                Assert.Equal("text", text); Assert.Equal(text, dtext);
                Assert.Equal(1, setByCaller);
                Assert.Equal(0, afterReset);
                Assert.Equal(0, authorAfterReset);
                Assert.Equal(0, otherSelector);
            }
        }

        /// <summary>
        /// Both read buffers start as null, so each getter has to allocate its own array of the
        /// stored length before the contents are compared with what was set. Every attribute is
        /// written and read under the empty selector "".
        /// </summary>
        private static void RoundTrip<T>(System.Func<string, int, T[], int> set, GetArray<T> get, GetArray<T> getDesired, int attributeId, T[] values)
        {
            T[] read = null, desired = null;
            set("", attributeId, values);
            get("", attributeId, ref read);
            getDesired("", attributeId, ref desired);
            Assert.Equal(values, read);
            Assert.Equal(values, desired);
        }

        [Fact]
        public void ArrayAttributesReadBackAsTheyWereSet()
        {
            using (var session = Open())
            {
                var impl = session.Impl;
                // Each call uses a distinct attribute id, so no round trip can read another one's
                // stored array. The values again reach the ends of each type's range, such as
                // long.MinValue and ulong.MaxValue.
                RoundTrip<sbyte>(impl.SetAttributeI8Array, impl.GetAttributeI8Array, impl.GetAttributeDesiredI8Array, 1, new sbyte[] { -1, 2 });
                RoundTrip<byte>(impl.SetAttributeU8Array, impl.GetAttributeU8Array, impl.GetAttributeDesiredU8Array, 2, new byte[] { 255, 0, 1 });
                RoundTrip<int>(impl.SetAttributeI32Array, impl.GetAttributeI32Array, impl.GetAttributeDesiredI32Array, 3, new[] { -3, 4 });
                RoundTrip<uint>(impl.SetAttributeU32Array, impl.GetAttributeU32Array, impl.GetAttributeDesiredU32Array, 4, new[] { 4000000000u });
                RoundTrip<long>(impl.SetAttributeI64Array, impl.GetAttributeI64Array, impl.GetAttributeDesiredI64Array, 5, new[] { long.MinValue, 5 });
                RoundTrip<ulong>(impl.SetAttributeU64Array, impl.GetAttributeU64Array, impl.GetAttributeDesiredU64Array, 6, new[] { ulong.MaxValue });
                RoundTrip<float>(impl.SetAttributeF32Array, impl.GetAttributeF32Array, impl.GetAttributeDesiredF32Array, 7, new[] { 0.5f, -1.5f });
                RoundTrip<double>(impl.SetAttributeF64Array, impl.GetAttributeF64Array, impl.GetAttributeDesiredF64Array, 8, new[] { 1e-9, 3.25 });
                // Complex arrays go to native code as (real, imaginary) pairs, so a swapped or
                // misaligned field would show up as a mismatch here.
                RoundTrip<ComplexSingle>(impl.SetAttributeComplexSingleArray, impl.GetAttributeComplexSingleArray, impl.GetAttributeDesiredComplexSingleArray, 9,
                    new[] { new ComplexSingle(1, -2), new ComplexSingle(3, 4) });
                RoundTrip<ComplexDouble>(impl.SetAttributeComplexDoubleArray, impl.GetAttributeComplexDoubleArray, impl.GetAttributeDesiredComplexDoubleArray, 10,
                    new[] { new ComplexDouble(0.25, -0.75) });
                // A zero-length array must also round trip, and come back as an empty array rather
                // than failing.
                RoundTrip<int>(impl.SetAttributeI32Array, impl.GetAttributeI32Array, impl.GetAttributeDesiredI32Array, 11, new int[0]);
            }
        }

        [Fact]
        public void AnArrayGetterKeepsTheCallersBufferOnlyWhenItsLengthFits()
        {
            using (var session = Open())
            {
                session.Impl.SetAttributeF64Array("", 1, new[] { 1.0, 2.0 });
                double[] fits = new double[2], tooShort = new double[1];
                // The original references are kept so the test can later tell whether the getter
                // replaced the buffer or filled the one it was given.
                double[] givenFits = fits, givenTooShort = tooShort;
                session.Impl.GetAttributeF64Array("", 1, ref fits);
                session.Impl.GetAttributeF64Array("", 1, ref tooShort);

                // The buffer of length 2 matches the two stored values, so the same array object
                // comes back, now filled. The buffer of length 1 is too short, so it is swapped
                // for a new array that holds both values.
                Assert.Same(givenFits, fits);
                Assert.Equal(new[] { 1.0, 2.0 }, fits);
                Assert.NotSame(givenTooShort, tooShort);
                Assert.Equal(new[] { 1.0, 2.0 }, tooShort);
            }
        }
    }
}
