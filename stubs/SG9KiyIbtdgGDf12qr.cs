// Stand-in for the obfuscator's hidden-string call that CMeterDataDeal.gArrDataTypeName uses. It
// decodes nothing: it returns the number it is given, as text.
namespace SG9KiyIbtdgGDf12qr
{
    internal class z2jc63fLkugS1X8Q9N
    {
        internal static string tE1kD1vbB(int id)
        {
            return id.ToString();
        }
    }
}
