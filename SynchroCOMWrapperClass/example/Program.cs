// Does the host application's part for the library: creates SynchroIntermediate and calls its
// public methods. Usage: validate|import|export PLAN.json DATE-TIME (e.g. 2026-12-14T08:00).
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using SynchroCOMWrapper.Class;

// Exit code 2 marks a usage error and 1 a plan that fails import or export validation, so callers
// can tell the two apart.
if (args.Length != 3)
{
    Console.Error.WriteLine("usage: validate|import|export PLAN.json DATE-TIME");
    return 2;
}

var timingData = File.ReadAllText(args[1]);
// InvariantCulture keeps the accepted date format the same on every host locale. A malformed date
// throws instead of returning an exit code.
var dateTime = DateTime.Parse(args[2], CultureInfo.InvariantCulture);
var intermediate = new SynchroIntermediate();

switch (args[0])
{
    case "validate":
        Console.WriteLine(intermediate.ValidateATMSJSON(timingData, dateTime));
        return 0;
    case "import":
        var message = intermediate.ImportATMSJSON(timingData, dateTime);
        Console.WriteLine(message != "" ? message : intermediate.ToJson());
        return message != "" ? 1 : 0;
    case "export":
        var error = intermediate.ImportATMSJSON(timingData, dateTime);
        // Export goes ahead only when both the import and ExportValidate return an empty message.
        if (error == "")
            error = intermediate.ExportValidate();
        if (error != "")
        {
            Console.WriteLine(error);
            return 1;
        }
        intermediate.ConvertRingAndBarrier();
        // Ignoring nulls leaves unset values and absent tables out of the printed plan.
        var settings = new JsonSerializerSettings() { Formatting = Formatting.Indented, NullValueHandling = NullValueHandling.Ignore };
        Console.WriteLine(JsonConvert.SerializeObject(intermediate.ToDataContract().FTimingPlan, settings));
        return 0;
    default:
        Console.Error.WriteLine("unknown command: " + args[0]);
        return 2;
}
