// Stand-in for the maker's double-precision complex number type, which no package registry
// serves. It holds only what the library and its tests use: the two fields, in the order the
// native driver reads them, and a constructor.
namespace NationalInstruments
{
    /// <summary>
    /// A complex number of two double-precision parts. Arrays of it travel to native code as
    /// (real, imaginary) pairs.
    /// </summary>
    public struct ComplexDouble
    {
        public double Real;
        public double Imaginary;

        public ComplexDouble(double real, double imaginary)
        {
            Real = real;
            Imaginary = imaginary;
        }
    }
}
