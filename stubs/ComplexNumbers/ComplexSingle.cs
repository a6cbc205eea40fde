// Stand-in for the maker's single-precision complex number type, which no package registry
// serves. It holds only what the library and its tests use: the two fields, in the order the
// native driver reads them, and a constructor.
namespace NationalInstruments
{
    /// <summary>
    /// A complex number of two single-precision parts. Arrays of it travel to native code as
    /// (real, imaginary) pairs.
    /// </summary>
    public struct ComplexSingle
    {
        public float Real;
        public float Imaginary;

        public ComplexSingle(float real, float imaginary)
        {
            Real = real;
            Imaginary = imaginary;
        }
    }
}
