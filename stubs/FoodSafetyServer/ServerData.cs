// Stands in for the food-safety server's data and rules: users, companies, categories, tasks and
// targets, read and changed by the commands the core (FoodSafety.Core entities) sends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace FoodSafetyServer
{
    /// <summary>
    /// The server's state, one JSON object: users, categories, tasks (each with its category and
    /// assignee), targets per company, category sign-offs and the employee last signed in on each
    /// device. Every request runs under one lock; every change is written to the day's file.
    /// </summary>
    public class ServerData
    {
        readonly string file;
        readonly JsonObject state;
        readonly object gate = new object();

        public ServerData(string folder, string seedFile)
        {
            Directory.CreateDirectory(folder);
            // One file per day: a day starts from the seeded schedule and keeps what it is sent.
            file = Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".json");
            state = JsonNode.Parse(File.Exists(file) ? File.ReadAllText(file) : Seed(File.ReadAllText(seedFile))).AsObject();
            state["signOffs"] ??= new JsonArray();
            state["devices"] ??= new JsonObject();
            foreach (var entry in Objects(state["tasks"]))
                Normalise(entry["task"].AsObject());
        }

        /// <summary>The seed writes dates as {d}, {d-1}, {d+1}: today and the days around it.</summary>
        static string Seed(string text)
        {
            return Regex.Replace(text, @"\{d([+-]\d+)?\}", m =>
                DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0).ToString("yyyyMMdd"));
        }

        class Reply
        {
            public bool Ok;
            public string Message;
            public JsonObject Data = new JsonObject();
        }

        static Reply Pass(string message, JsonObject data = null)
        {
            return new Reply { Ok = true, Message = message, Data = data ?? new JsonObject() };
        }

        static Reply Fail(string message)
        {
            return new Reply { Message = message };
        }

        public string Handle(string body)
        {
            string command = null;
            Reply reply;
            try
            {
                var request = JsonNode.Parse(body) as JsonObject;
                command = Str(request, "command");
                if (request == null)
                    reply = Fail("The request is not a JSON object");
                else
                    lock (gate)
                        reply = Dispatch(command, request);
            }
            catch (JsonException)
            {
                reply = Fail("The request is not JSON");
            }
            catch (InvalidOperationException e)
            {
                // A value of the wrong JSON kind where an object, array or string belongs.
                reply = Fail("Bad request: " + e.Message);
            }
            Console.WriteLine("{0} {1}: {2}", command, reply.Ok ? "PASS" : "FAIL", reply.Message);
            return new JsonObject
            {
                ["response"] = reply.Ok ? "PASS" : "FAIL",
                ["responseMessage"] = reply.Message,
                ["responseData"] = reply.Data
            }.ToJsonString();
        }

        Reply Dispatch(string command, JsonObject request)
        {
            // ping is the only request sent under another application id.
            if (command != "ping" && Str(request, "appId") != "FOODSAFETY")
                return Fail("Unknown application " + Str(request, "appId"));
            switch (command)
            {
                case "ping": return Pass("pong");
                case "testServerConnection": return Pass("Food safety server");
                case "validateUser": return ValidateUser(request);
                case "getTasks": return GetTasks(request);
                case "getTargets": return GetTargets(request);
                case "setTarget": return SetTarget(request);
                case "assignTask": return AssignTask(request);
                case "submitTaskChanges": return SubmitTaskChanges(request);
                case "submitOfflineChanges": return SubmitOfflineChanges(request);
                case "submitManagerTaskChanges": return SubmitManagerTaskChanges(request);
                case "submitCategorySignature": return SubmitCategorySignature(request);
                case "invalidateTask": return InvalidateTask(request);
                default: return Fail("Unknown command " + command);
            }
        }

        #region Commands

        Reply ValidateUser(JsonObject request)
        {
            var user = Objects(state["users"]).FirstOrDefault(u =>
                string.Equals(Str(u, "username"), Str(request, "username"), StringComparison.OrdinalIgnoreCase));
            if (user == null || Str(user, "password") != Str(request, "password"))
                return Fail("Invalid user name or password");

            // Remembered so the commands that name no employee can be put down to this one.
            if (Str(request, "deviceId") != null)
                state["devices"][Str(request, "deviceId")] = Str(user, "employee");
            Save();

            var data = user.DeepClone().AsObject();
            data.Remove("username");
            data.Remove("password");
            return Pass("Welcome " + Str(user, "name"), data);
        }

        Reply GetTasks(JsonObject request)
        {
            var employee = Str(request, "employee");
            var user = User(employee);
            var company = Str(request, "company");
            var refusal = Access(user, company);
            if (refusal != null)
                return Fail(refusal);

            var today = DateTime.Now.ToString("yyyyMMdd");
            var managerDate = string.IsNullOrEmpty(Str(request, "managerDate")) ? today : Str(request, "managerDate");
            if (!IsDate(managerDate))
                return Fail("Bad manager date " + managerDate);

            var ofCompany = Objects(state["tasks"]).Where(e => Str(e["task"], "company") == company).ToList();
            Func<JsonObject, string, string> date = (e, key) => Str(e["task"], key) ?? "";

            // The employee's own: due by today, not invalidated, and not completed before today.
            var mine = ofCompany.Where(e => Str(e, "assignee") == employee && !Bool(e["task"], "isInvalid")
                && string.CompareOrdinal(date(e, "scheduledCreateDate"), today) <= 0
                && (!Completed(e["task"]) || date(e, "completedDate") == today));
            // Open to claim: nobody's yet, due by today and still open.
            var open = ofCompany.Where(e => string.IsNullOrEmpty(Str(e, "assignee")) && IsOpen(e["task"])
                && string.CompareOrdinal(date(e, "scheduledCreateDate"), today) <= 0);
            // The manager's day: every task of the company scheduled on the manager date.
            var day = ofCompany.Where(e => Bool(user, "manager") && date(e, "scheduledCreateDate") == managerDate);

            return Pass("Tasks", new JsonObject
            {
                ["allCategories"] = Categories(company, managerDate, day),
                ["unassignedCategories"] = Categories(company, today, open),
                ["userCategories"] = Categories(company, today, mine)
            });
        }

        Reply GetTargets(JsonObject request)
        {
            var user = User(Str(request, "employee"));
            var company = Str(request, "company");
            var refusal = TargetAccess(user, company);
            if (refusal != null)
                return Fail(refusal);
            return Pass("Targets", new JsonObject { ["Targets"] = Targets(company).DeepClone() });
        }

        Reply SetTarget(JsonObject request)
        {
            var user = User(Str(request, "employee"));
            var company = Str(request, "company");
            var refusal = TargetAccess(user, company);
            if (refusal != null)
                return Fail(refusal);

            var name = Str(request, "target");
            var target = FindTarget(company, name, Bool(request, "targetType"));
            if (target == null)
                return Fail("Unknown target " + name);
            var inactive = Bool(request, "inactive");
            target["inactive"] = inactive;
            Save();
            return Pass(name + (inactive ? " shut down" : " back in use"));
        }

        Reply AssignTask(JsonObject request)
        {
            var employee = Str(request, "employee");
            var changes = request["changes"];
            var company = Str(changes, "company");
            var number = Str(changes, "taskNumber");
            var entry = Entry(company, number);
            var refusal = Access(User(employee), company) ?? (entry == null ? "Unknown task " + number : null);
            if (refusal != null)
                return Fail(refusal);

            var assignee = Str(entry, "assignee");
            if (!string.IsNullOrEmpty(assignee) && assignee != employee)
                return Fail("Task " + number + " is already assigned to " + Str(User(assignee), "name"));
            if (!IsOpen(entry["task"]))
                return Fail("Task " + number + " is no longer open");
            entry["assignee"] = employee;
            Save();
            return Pass("Task " + number + " assigned");
        }

        Reply SubmitTaskChanges(JsonObject request)
        {
            var changes = request["changes"] as JsonObject;
            JsonObject entry;
            var refusal = CheckChanges(User(Str(request, "employee")), changes, out entry);
            if (refusal != null)
                return Fail(refusal);
            Apply(entry, changes);
            var signature = Signature(request["signature"]);
            if (signature != "")
                entry["signature"] = signature;
            Save();
            return Pass("Task " + Str(changes, "taskNumber") + " saved");
        }

        /// <summary>
        /// Tasks changed while offline: all of them are checked before any is kept. A manager's
        /// change carries the manager comment, an employee's what Apply takes.
        /// </summary>
        Reply SubmitOfflineChanges(JsonObject request)
        {
            var user = User(Str(request, "employee"));
            var changes = Objects(request["changes"]).ToList();
            var entries = new List<JsonObject>();
            foreach (var change in changes)
            {
                JsonObject entry;
                var refusal = CheckChanges(user, change, out entry);
                if (refusal != null)
                    return Fail(refusal);
                entries.Add(entry);
            }
            for (int i = 0; i < entries.Count; i++)
                if (Bool(user, "manager"))
                    entries[i]["task"]["managerComment"] = Str(changes[i], "managerComment");
                else
                    Apply(entries[i], changes[i]);
            Save();
            return Pass(entries.Count + " offline changes saved");
        }

        Reply SubmitManagerTaskChanges(JsonObject request)
        {
            var manager = DeviceManager(request);
            var company = Str(request, "company");
            var number = Str(request, "taskNumber");
            var entry = Entry(company, number);
            var refusal = (manager == null ? "Only a manager signed in on this device can comment on tasks" : null)
                ?? Access(manager, company) ?? (entry == null ? "Unknown task " + number : null);
            if (refusal != null)
                return Fail(refusal);
            entry["task"]["managerComment"] = Str(request, "managerComment");
            Save();
            return Pass("Manager comment saved");
        }

        Reply SubmitCategorySignature(JsonObject request)
        {
            var user = User(Str(request, "employee"));
            if (!Bool(user, "manager"))
                return Fail("Only a manager can sign off a category");
            var signature = Signature(request["signature"]);
            if (signature == "")
                return Fail("A signature is required");
            var date = Str(request, "date");
            if (!IsDate(date))
                return Fail("Bad sign-off date " + date);

            var code = Str(request, "categoryCode");
            var entries = new List<JsonObject>();
            foreach (var item in Objects(request["tasks"]))
            {
                var company = Str(item, "company");
                var number = Str(item, "taskNumber");
                var entry = Entry(company, number);
                var refusal = Access(user, company)
                    ?? (entry == null || Str(entry, "category") != code ? "Task " + number + " is not in category " + code : null);
                if (refusal != null)
                    return Fail(refusal);
                entries.Add(entry);
            }

            var when = DateTime.Now.ToString("yyyyMMddHHmmss");
            foreach (var entry in entries)
            {
                entry["task"]["managerSigned"] = true;
                entry["task"]["managerSignedWhen"] = when;
                entry["task"]["managerSignedWhom"] = Str(user, "name");
            }
            foreach (var company in entries.Select(e => Str(e["task"], "company")).Distinct())
                state["signOffs"].AsArray().Add(new JsonObject
                {
                    ["company"] = company, ["categoryCode"] = code, ["date"] = date,
                    ["employee"] = Str(user, "employee"), ["when"] = when, ["signature"] = signature
                });
            Save();
            return Pass(entries.Count + " tasks signed off");
        }

        Reply InvalidateTask(JsonObject request)
        {
            var manager = DeviceManager(request);
            var sent = request["task"] as JsonObject;
            var company = Str(sent, "company");
            var number = Str(sent, "taskNumber");
            var entry = Entry(company, number);
            var refusal = (manager == null ? "Only a manager signed in on this device can invalidate tasks" : null)
                ?? Access(manager, company) ?? (entry == null ? "Unknown task " + number : null)
                ?? (IsOpen(entry["task"]) ? null : "Only open tasks can be invalidated");
            if (refusal != null)
                return Fail(refusal);
            var signature = Signature(request["signature"]);
            if (signature == "")
                return Fail("A signature is required");

            var task = entry["task"].AsObject();
            var now = DateTime.Now;
            task["isInvalid"] = true;
            task["comment"] = Str(sent, "comment");
            task["shutDownTarget"] = Bool(sent, "shutDownTarget");
            task["completedDate"] = now.ToString("yyyyMMdd");
            task["completedTime"] = now.ToString("HHmmss");
            entry["signature"] = signature;
            // Shutting the target down takes it out of use, as the Target tab's switch does.
            var target = FindTarget(company, Str(task, "target"), false) ?? FindTarget(company, Str(task, "target"), true);
            if (Bool(task, "shutDownTarget") && target != null)
                target["inactive"] = true;
            Save();
            return Pass("Task " + number + " invalidated");
        }

        #endregion

        #region Rules

        string CheckChanges(JsonObject user, JsonNode changes, out JsonObject entry)
        {
            var company = Str(changes, "company");
            var number = Str(changes, "taskNumber");
            entry = Entry(company, number);
            return Access(user, company) ?? (entry == null ? "Unknown task " + number : null)
                ?? (Str(entry, "assignee") == Str(user, "employee") || Bool(user, "manager") ? null : "Task " + number + " is not assigned to " + Str(user, "name"));
        }

        /// <summary>
        /// Takes what the employee does to a task: start and completion stamps, comments, and the
        /// value, comment and scan of each step (matched by position); the steps' allowed values and
        /// everything the manager or the schedule owns stay the server's.
        /// </summary>
        static void Apply(JsonObject entry, JsonObject changes)
        {
            var task = entry["task"].AsObject();
            foreach (var key in new[] { "startedDate", "startedTime", "completedDate", "completedTime", "comment", "repackInformation" })
                if (changes.ContainsKey(key))
                    task[key] = changes[key]?.DeepClone();
            var sent = changes["fields"] as JsonArray ?? new JsonArray();
            var fields = task["fields"].AsArray();
            for (int i = 0; i < Math.Min(sent.Count, fields.Count); i++)
                foreach (var key in new[] { "selectedValue", "comment", "scanned" })
                    fields[i][key] = sent[i]?[key]?.DeepClone();
            task["isInprogress"] = !string.IsNullOrEmpty(Str(task, "startedTime")) && !Completed(task);
            Normalise(task);
        }

        /// <summary>
        /// Every step carries values and a selected value: a drop-down's first entry (its "please
        /// select" default) or an empty text until something is chosen.
        /// </summary>
        static void Normalise(JsonObject task)
        {
            task["fields"] ??= new JsonArray();
            foreach (var field in Objects(task["fields"]))
            {
                field["values"] ??= new JsonArray();
                if (!(field["selectedValue"] is JsonObject))
                    field["selectedValue"] = Bool(field, "isDropDown") && field["values"].AsArray().Count > 0
                        ? field["values"][0].DeepClone()
                        : new JsonObject { ["value"] = "" };
            }
        }

        static bool Completed(JsonNode task)
        {
            return !string.IsNullOrEmpty(Str(task, "completedTime"));
        }

        /// <summary>Missed when so marked, or when its complete-by time has passed undone.</summary>
        static bool Missed(JsonNode task)
        {
            DateTime due;
            var when = Str(task, "scheduledCompleteByDate") + (Str(task, "scheduledCompleteByTime") ?? "").PadRight(4, '0').Substring(0, 4);
            return Bool(task, "missed") || !Completed(task) && !Bool(task, "isInvalid")
                && DateTime.TryParseExact(when, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out due)
                && due < DateTime.Now;
        }

        /// <summary>Open: not invalid, missed, completed or in progress.</summary>
        static bool IsOpen(JsonNode task)
        {
            return !Bool(task, "isInvalid") && !Missed(task) && !Completed(task) && string.IsNullOrEmpty(Str(task, "startedTime"));
        }

        /// <summary>The categories of a company holding any of the given tasks, in the data's order.</summary>
        JsonArray Categories(string company, string date, IEnumerable<JsonObject> entries)
        {
            var list = entries.ToList();
            var result = new JsonArray();
            foreach (var category in Objects(state["categories"]).Where(c => Str(c, "company") == company))
            {
                var code = Str(category, "code");
                var tasks = list.Where(e => Str(e, "category") == code).Select(e =>
                {
                    var task = e["task"].DeepClone();
                    task["missed"] = Missed(task);
                    return task;
                }).ToArray();
                if (tasks.Length == 0)
                    continue;
                result.Add(new JsonObject
                {
                    ["code"] = code,
                    ["desc"] = Str(category, "desc"),
                    ["signed"] = Objects(state["signOffs"]).Any(s => Str(s, "company") == company && Str(s, "categoryCode") == code && Str(s, "date") == date),
                    ["tasks"] = new JsonArray(tasks)
                });
            }
            return result;
        }

        JsonObject User(string employee)
        {
            return Objects(state["users"]).FirstOrDefault(u => Str(u, "employee") == employee);
        }

        /// <summary>The manager last signed in on the request's device, else null.</summary>
        JsonObject DeviceManager(JsonObject request)
        {
            var user = User(Str(state["devices"], Str(request, "deviceId") ?? ""));
            return Bool(user, "manager") ? user : null;
        }

        static string Access(JsonObject user, string company)
        {
            if (user == null)
                return "Unknown employee";
            if (!user["companies"].AsArray().Any(c => (string)c == company))
                return Str(user, "name") + " has no access to company " + company;
            return null;
        }

        static string TargetAccess(JsonObject user, string company)
        {
            return Access(user, company) ?? (Bool(user, "allowTargetTab") ? null : "Targets are not enabled for " + Str(user, "name"));
        }

        JsonArray Targets(string company)
        {
            return state["targets"]?[company] as JsonArray ?? new JsonArray();
        }

        /// <summary>A target type by name, or (targetType false) one target of any type.</summary>
        JsonObject FindTarget(string company, string name, bool targetType)
        {
            var types = Objects(Targets(company));
            return (targetType ? types : types.SelectMany(t => Objects(t["children"]))).FirstOrDefault(t => Str(t, "name") == name);
        }

        JsonObject Entry(string company, string taskNumber)
        {
            return Objects(state["tasks"]).FirstOrDefault(e => Str(e["task"], "company") == company && Str(e["task"], "taskNumber") == taskNumber);
        }

        /// <summary>A signature comes as the chunks of its Base64 text.</summary>
        static string Signature(JsonNode chunks)
        {
            return chunks is JsonArray array ? string.Concat(array.Select(c => Str(c))) : "";
        }

        static bool IsDate(string text)
        {
            DateTime date;
            return DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        static IEnumerable<JsonObject> Objects(JsonNode array)
        {
            return (array as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        }

        static string Str(JsonNode node, string key = null)
        {
            string text;
            node = key == null ? node : (node as JsonObject)?[key];
            return node is JsonValue value && value.TryGetValue(out text) ? text : null;
        }

        static bool Bool(JsonNode node, string key)
        {
            bool flag;
            return (node as JsonObject)?[key] is JsonValue value && value.TryGetValue(out flag) && flag;
        }

        void Save()
        {
            File.WriteAllText(file, state.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        #endregion
    }
}
