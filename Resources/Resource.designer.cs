// Made from the ids that aapt gives Resources/.
namespace EmulatorUltra
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int mywebview = 0x7f040000;
        }
        public partial class Layout
        {
            public const int manialayout = 0x7f030000;
        }
    }
}
