using System.IO;
using System.Xml.Serialization;

namespace Plugin.NewPay.App.Helpers
{
    public sealed class NewPayConfig
    {
        public string UserToken { get; set; }
    }

    public static class ConfigManager
    {
        // NewPay.config lies beside the plugin's own assembly; a missing or broken file throws.
        public static NewPayConfig NewPayConfigLoad()
        {
            var path = Path.Combine(Path.GetDirectoryName(typeof(ConfigManager).Assembly.Location), "NewPay.config");
            using (var stream = File.OpenRead(path))
                return (NewPayConfig)new XmlSerializer(typeof(NewPayConfig)).Deserialize(stream);
        }
    }
}
