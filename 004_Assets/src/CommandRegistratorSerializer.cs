/*
 * Serializes command data to JSON text with Newtonsoft.Json.
 */
using JaltaBex.Shared.Bl;
using Newtonsoft.Json;

public class CommandRegistratorSerializer: ISerializer {
    public string Serialize(object data) {
        return JsonConvert.SerializeObject(data);
    }
}
