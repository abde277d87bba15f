using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace AppState {
#if USAGE_LOG // SessionState (usage log posted to a web address) and NamedEvent: out of the build, see the README
   internal class SessionState {
      internal System.Collections.ArrayList Items;
      internal System.Collections.Hashtable Attributes;
      internal string Id;
      static internal DateTime BaseDate = new DateTime(2020, 1, 1);
      public SessionState() {
         Initialize();
      }
      public System.Collections.ArrayList ItemList {
         get { return Items; }
      }
      public string Identifier {
         get { return Id; }
      }
      string userName = string.Empty;
      public string UserIdentity {
         get { return this.userName; }
         set { this.userName = value; }
      }
      string operatingSystem = string.Empty;
      public string OperatingSystem {
         get { return this.operatingSystem; }
         set { this.operatingSystem = value; }
      }
      System.DateTime lastUseTime = DateTime.MinValue;
      public DateTime Created {
         get { return this.lastUseTime; }
         set { this.lastUseTime = value; }
      }
      DateTime issueTime = DateTime.MinValue;
      public DateTime Modified {
         get { return this.issueTime; }
         set { this.issueTime = value; }
      }
      internal string StoreKey = string.Empty;
      int powerStatus;
      public int BitDepth {
         get { return this.powerStatus; }
         set { this.powerStatus = value; }
      }
      string screenInfo = string.Empty;
      public string Resolution {
         get { return this.screenInfo; }
         set { this.screenInfo = value; }
      }
      string mainAppName = string.Empty;
      public string ProgramName {
         get { return this.mainAppName; }
         set { this.mainAppName = value; }
      }
      float mainAppVersion;
      public float ProductVersion {
         get { return this.mainAppVersion; }
         set { this.mainAppVersion = value; }
      }
      float systemVersion;
      public float FrameworkVersion {
         get { return systemVersion; }
         set { systemVersion = value; }
      }
      private void Initialize() {
         Items = new System.Collections.ArrayList();
         this.Attributes = new System.Collections.Hashtable();
         this.operatingSystem = Environment.OSVersion.ToString();
         this.userName = Environment.UserName;
         // The user name is replaced by the Base64 of Z's result only when Z returns bytes.
         // Otherwise the plain name is kept.
         byte[] oBytes = TextProtector.Z(this.userName, 32771);
         if (oBytes != null && oBytes.Length > 0) {
            this.userName = Convert.ToBase64String(oBytes);
         }
         // If screen or native queries fail, BitDepth and Resolution keep their defaults instead
         // of making construction fail.
         try {
            this.powerStatus = (int)NativeMethods.AB();
            Rectangle displayBounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            this.screenInfo = displayBounds.Width.ToString() + "x" + displayBounds.Height.ToString();
         } catch {
         }
         this.systemVersion = this.ToVersionNumber(Environment.Version);
         try {
            // GetEntryAssembly can be null in some hosts. The exception is caught, and the name
            // and version stay at their defaults.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
            System.Reflection.AssemblyName name = assembly.GetName();
            this.mainAppName = name.Name;
            this.mainAppVersion = this.ToVersionNumber(name.Version);
         } catch {
         }
      }
      /// <summary>
      /// Folds Major.Minor into a float. A one-digit minor adds tenths and a two-digit minor adds
      /// hundredths, so 4.8 gives 4.8 and 4.72 gives 4.72. Build and revision numbers are dropped.
      /// </summary>
      float ToVersionNumber(Version version) {
         float r = version.Major;
         if (version.Minor < 10) {
            r += ((float)version.Minor) / 10;
         } else {
            r += ((float)version.Minor) / 100;
         }
         return r;
      }
      public System.Collections.IDictionary AttributeMap {
         get { return this.Attributes; }
      }
      /// <summary>
      /// Returns false on any exception, and in that case the stream may hold a partial document.
      /// </summary>
      public bool SaveTo(System.IO.Stream stream) {
         try {
            this.Touch();
            StreamWrapper memoryStream = new StreamWrapper(stream);
            // UTF-8 is written without a byte-order mark. Times are written as tick counts and
            // numbers in invariant culture, so the GetValue overloads can parse them on any
            // machine.
            System.Xml.XmlWriter xmlWriter = new System.Xml.XmlTextWriter(memoryStream, new System.Text.UTF8Encoding(false));
            xmlWriter.WriteStartElement("Info");
            xmlWriter.WriteAttributeString("UserID", this.userName);
            xmlWriter.WriteAttributeString("AppID", this.StoreKey);
            xmlWriter.WriteAttributeString("OS", this.operatingSystem);
            xmlWriter.WriteAttributeString("LastUseTime", this.lastUseTime.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            xmlWriter.WriteAttributeString("IssueTime", this.issueTime.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            xmlWriter.WriteAttributeString("PowerStatus", this.powerStatus.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            xmlWriter.WriteAttributeString("ScreenInfo", this.screenInfo);
            xmlWriter.WriteAttributeString("MainAppName", this.mainAppName);
            xmlWriter.WriteAttributeString("MainAppVersion", this.mainAppVersion.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            xmlWriter.WriteAttributeString("SystemVersion", this.systemVersion.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            foreach (System.Collections.DictionaryEntry record in this.Attributes) {
               xmlWriter.WriteStartElement("Custom");
               xmlWriter.WriteAttributeString("Key", record.Key as string);
               // A null attribute value is written as the literal text [NULL] and is read back as
               // that string, not as null.
               xmlWriter.WriteAttributeString("Value", record.Value != null ? record.Value.ToString() : "[NULL]");
               xmlWriter.WriteEndElement();
            }
            foreach (ValidityRecord record in this.Items) {
               xmlWriter.WriteStartElement("Stuff");
               xmlWriter.WriteAttributeString("ID", record.key);
               xmlWriter.WriteAttributeString("StartTime", record.ValidFrom.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
               xmlWriter.WriteAttributeString("FinishTime", record.validUntil.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
               if (record.HasExtraData) {
                  foreach (System.Collections.DictionaryEntry local in record.ExtraData) {
                     string value = local.Value != null ? local.Value.ToString() : null;
                     xmlWriter.WriteStartElement("Custom");
                     xmlWriter.WriteAttributeString("Key", local.Key.ToString());
                     // A null extra value leaves out the Value attribute, and LoadFrom then reads
                     // it back as null.
                     if (value != null) {
                        xmlWriter.WriteAttributeString("Value", value);
                     }
                     xmlWriter.WriteEndElement();
                  }
               }
               xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            xmlWriter.Flush();
            xmlWriter.Close();
            return true;
         } catch {
         }
         return false;
      }
      internal static SessionState LoadFrom(System.IO.Stream stream) {
         try {
            SessionState instance = new SessionState();
            StreamWrapper memoryStream = new StreamWrapper(stream);
            System.Xml.XmlTextReader gvXmlReader = new System.Xml.XmlTextReader(memoryStream);
            // Turning off DTDs and the resolver means no DTD or external entity is read while
            // parsing.
            gvXmlReader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
            gvXmlReader.XmlResolver = null;
            ElementNode rootElement = ElementNode.Parse(gvXmlReader);
            // Parse returns a synthetic root, so its first child is the Info element. If there is
            // no element, this is null and the next uses throw; the throw is caught, and the
            // method returns null.
            ElementNode mainElement = rootElement.FirstChild;
            // Each load gets a fresh Id because Id is never written to the file, so it cannot be
            // used to match a session across save and load.
            instance.Id = System.Guid.NewGuid().ToString("D");
            instance.userName = mainElement.GetValue("UserID", string.Empty);
            instance.StoreKey = mainElement.GetValue("AppID", string.Empty);
            instance.operatingSystem = mainElement.GetValue("OS", string.Empty);
            instance.lastUseTime = mainElement.GetValue("LastUseTime", DateTime.MinValue);
            // A missing IssueTime reads as DateTime.MaxValue, while a missing LastUseTime reads as
            // MinValue.
            instance.issueTime = mainElement.GetValue("IssueTime", DateTime.MaxValue);
            instance.powerStatus = mainElement.GetValue("PowerStatus", 0);
            instance.screenInfo = mainElement.GetValue("ScreenInfo", string.Empty);
            instance.mainAppName = mainElement.GetValue("MainAppName", string.Empty);
            instance.mainAppVersion = mainElement.GetValue("MainAppVersion", 0.0f);
            instance.systemVersion = mainElement.GetValue("SystemVersion", 2.0f);
            foreach (ElementNode record in mainElement.ChildNodes) {
               if (record.Name == "Stuff") {
                  string id = record.GetValue("ID", string.Empty);
                  // Ticks read back make a DateTime of Unspecified kind, even though they were
                  // written from UTC values.
                  DateTime startTime = record.GetValue("StartTime", DateTime.UtcNow);
                  DateTime finishTime = record.GetValue("FinishTime", DateTime.UtcNow);
                  ValidityRecord stuff = new ValidityRecord(id, startTime, finishTime);
                  stuff.caption = System.Guid.NewGuid().ToString("D");
                  if (record.HasChildren) {
                     foreach (ElementNode x0 in record.ChildNodes) {
                        id = x0.GetValue("Key", null);
                        if (id != null) {
                           String lv_value = x0.GetValue("Value", null);
                           stuff.ExtraData[id] = lv_value;
                        }
                     }
                  }
                  int addRV = instance.Items.Add(stuff);
               } else if (record.Name == "Custom") {
                  String key = record.GetValue("Key", string.Empty);
                  String value = record.GetValue("Value", string.Empty);
                  if (key != null) {
                     instance.Attributes[key] = value;
                  }
               }
            }
            return instance;
         } catch {
         }
         return null;
      }
      void Touch() {
         // Created is set only once, on the first save or record, while Modified is updated every
         // time.
         if (this.lastUseTime == DateTime.MinValue) {
            this.lastUseTime = DateTime.UtcNow;
         }
         this.issueTime = DateTime.UtcNow;
      }
      public ValidityRecord BeginActive(String name) {
         return this.Record(name, EntryMode.Active);
      }
      public ValidityRecord BeginPending(String name) {
         return this.Record(name, EntryMode.Pending);
      }
      public ValidityRecord CompletePending(String name) {
         return this.Record(name, EntryMode.Complete);
      }
      internal ValidityRecord Record(string name, EntryMode mode) {
         ValidityRecord stuff = null;
         this.Touch();
         DateTime time = DateTime.UtcNow;
         if (mode == EntryMode.Active) {
            // An active entry is complete as soon as it is made, with the same start and finish
            // time.
            stuff = new ValidityRecord(name, time, time);
            int addRV = this.Items.Add(stuff);
         } else if (mode == EntryMode.Pending) {
            // A pending entry gets BaseDate as its finish time, which marks it as still open.
            // CompletePending looks for exactly this value, so this marker and the check below
            // must stay the same.
            stuff = new ValidityRecord(name, time, BaseDate);
            this.Items.Add(stuff);
         } else {
            // The search runs from newest to oldest, so when several entries with the same name
            // are open, the most recent one is closed. If no open entry matches, null is returned
            // and nothing changes.
            for (int i = this.Items.Count - 1; i >= 0; i--) {
               ValidityRecord d = this.Items[i] as ValidityRecord;
               if (d.validUntil == BaseDate) {
                  if (d.key == name) {
                     d.validUntil = time;
                     stuff = d;
                     break;
                  }
               }
            }
         }
         return stuff;
      }
      internal StoreClient StoreBinding;
      public StoreClient Store {
         get { return this.StoreBinding; }
         set {
            this.StoreBinding = value;
            // StoreKey follows the binding, so a saved file's AppID matches the store that was set
            // when SaveTo ran.
            if (this.StoreBinding != null) {
               this.StoreKey = this.StoreBinding.JG.ToString();
            } else {
               this.StoreKey = string.Empty;
            }
         }
      }
      public bool ReadFile(string path) {
         using (FileStream fs = File.OpenRead(path)) {
            return this.ReadStream(fs);
         }
      }
      public bool ReadStream(System.IO.Stream stream) {
         // The whole stream must be read in one Read call, or the method returns false without
         // sending anything. Length requires a seekable stream.
         byte[] gvBytes = new byte[stream.Length];
         if (stream.Read(gvBytes, 0, gvBytes.Length) == gvBytes.Length) {
            return SendPayload(gvBytes);
         }
         return false;
      }
      /// <summary>
      /// A file is deleted only after it is sent. An exception thrown while sending ends the loop,
      /// and the ref counts then show the progress made up to that point.
      /// </summary>
      public void PurgeFiles(string directory, string suffix, ref int sentCount, ref int foundCount) {
         sentCount = 0;
         foundCount = 0;
         if (!Directory.Exists(directory)) {
            return;
         }
         // Only files whose names end in an underscore followed by the suffix are matched.
         string[] files = Directory.GetFiles(directory, "*_" + suffix);
         foreach (string file in files) {
            foundCount = foundCount + 1;
            if (ReadFile(file)) {
               sentCount = sentCount + 1;
               File.Delete(file);
            }
         }
      }
      public bool Submit() {
         if (this.StoreBinding == null) {
            throw new InvalidOperationException("WebRequest is not assigned, plaese check.");
         }
         if (SafetyCheck.XB(this.StoreBinding.PJ)) {
            throw new InvalidOperationException("Submit not allowed in file mode0x1, plaese check.");
         }
         System.IO.MemoryStream ms = new MemoryStream();
         if (this.SaveTo(ms)) {
            byte[] bytes = ms.ToArray();
            return SendPayload(bytes);
         }
         return false;
      }
      public bool SendBytes(byte[] data) {
         return SendPayload(data);
      }
      /// <summary>
      /// StoreBinding must be set first, because only Submit checks it. The reply must be a decimal
      /// count equal to the raw payload length, not the Base64 length. A non-numeric reply makes
      /// int.Parse throw, and a different count throws.
      /// </summary>
      internal bool SendPayload(byte[] payload) {
         string data = System.Convert.ToBase64String(payload);
         String[] argumentNames = new String[] { "sign_message", "app_key" };
         String[] argumentValues = new String[] { data, this.StoreBinding.XS };
         string count_str = this.StoreBinding.BV("v4_add_log.php", argumentNames, argumentValues);
         int count = int.Parse(count_str);
         if (count != payload.Length) {
            throw new Exception(String.Format("Data Length Not match - {0}:{1}", payload.Length, count));
         }
         return true;
      }
   }
#endif
   internal class ElementNode {
      internal String Name;
      internal ArrayList Children;
      internal Hashtable Attributes;
      internal ElementNode() {
      }
      public override string ToString() {
         return this.Name;
      }
      /// <summary>
      /// HasChildren does not create the list, while ChildNodes and AttributeMap create theirs on
      /// first access.
      /// </summary>
      internal bool HasChildren {
         get {
            if (this.Children != null) {
               return this.Children.Count > 0;
            }
            return false;
         }
      }
      internal ArrayList ChildNodes {
         get {
            if (this.Children == null) {
               this.Children = new ArrayList();
            }
            return this.Children;
         }
      }
      internal ElementNode FirstChild {
         get {
            if (this.Children == null || this.Children.Count < 1) {
               return null;
            }
            return this.Children[0] as ElementNode;
         }
      }
      internal ElementNode LastChild {
         get {
            if (this.Children == null || this.Children.Count < 1) {
               return null;
            }
            return this.Children[this.Children.Count - 1] as ElementNode;
         }
      }
      internal Hashtable AttributeMap {
         get {
            if (this.Attributes == null) {
               this.Attributes = new Hashtable();
            }
            return this.Attributes;
         }
      }
      /// <summary>
      /// The crumb list is a stack of open elements, with a synthetic root at index 0 that is
      /// returned to the caller. Each new element is attached to the current top of the stack.
      /// </summary>
      internal static ElementNode Parse(System.Xml.XmlReader reader) {
         ArrayList oCrumbs = new ArrayList();
         oCrumbs.Add(new ElementNode());
         while (reader.Read()) {
            switch (reader.NodeType) {
               case System.Xml.XmlNodeType.Element:
                  bool isEmpty = reader.IsEmptyElement;
                  ElementNode record = new ElementNode();
                  record.Name = reader.Name;
                  if (reader.HasAttributes) {
                     bool bHasChild = reader.MoveToFirstAttribute();
                     {
                        // Attributes are keyed by local name, and Hashtable.Add throws on a
                        // duplicate, such as the same local name under two prefixes.
                        record.AttributeMap.Add(reader.LocalName, reader.Value);
                        while (reader.MoveToNextAttribute()) {
                           record.AttributeMap.Add(reader.LocalName, reader.Value);
                        }
                     }
                  }
                  ElementNode parent = oCrumbs[oCrumbs.Count - 1] as ElementNode;
                  parent.ChildNodes.Add(record);
                  // Empty elements get no EndElement, so they are not pushed. Pushing them would
                  // leave the stack out of step.
                  if (isEmpty) {
                     break;
                  }
                  int addRV = oCrumbs.Add(record);
                  break;
               case System.Xml.XmlNodeType.EndElement:
                  oCrumbs.RemoveAt(oCrumbs.Count - 1);
                  break;
            }
         }
         return oCrumbs[0] as ElementNode;
      }
      internal ArrayList ChildrenNamed(String name) {
         ArrayList rsList = new ArrayList();
         if (this.Children == null) {
            return rsList;
         }
         foreach (ElementNode oChild in this.Children) {
            if (oChild.Name == name) {
               int addRV = rsList.Add(oChild);
            }
         }
         return rsList;
      }
      /// <summary>
      /// Each GetValue overload returns the default when the attribute is missing or fails to
      /// parse.
      /// </summary>
      internal int GetValue(String key, int defaultValue) {
         int r = defaultValue;
         try {
            if (Attributes != null) {
               object v = Attributes[key];
               if (v != null) {
                  r = int.Parse((string)v, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
               }
            }
         } catch {
         }
         return r;
      }
      internal long GetValue(String key, long defaultValue) {
         long r = defaultValue;
         try {
            if (Attributes != null) {
               object v = Attributes[key];
               if (v != null) {
                  r = long.Parse((string)v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
               }
            }
         } catch {
         }
         return r;
      }
      internal float GetValue(String key, float defaultValue) {
         float r = defaultValue;
         try {
            if (Attributes != null) {
               object v = Attributes[key];
               if (v != null) {
                  r = float.Parse((string)v, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
               }
            }
         } catch {
         }
         return r;
      }
      internal System.DateTime GetValue(String key, System.DateTime defaultValue) {
         System.DateTime r = defaultValue;
         try {
            if (Attributes != null) {
               object v = Attributes[key];
               if (v != null) {
                  long ticks = long.Parse((string)v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                  r = new System.DateTime(ticks);
               }
            }
         } catch {
         }
         return r;
      }
      internal bool GetValue(String key, bool defaultValue) {
         bool r = defaultValue;
         try {
            if (Attributes != null) {
               object v = Attributes[key];
               if (v != null) {
                  r = bool.Parse((string)v);
               }
            }
         } catch {
         }
         return r;
      }
      internal String GetValue(String key, String defaultValue) {
         String r = defaultValue;
         try {
            if (Attributes != null) {
               object v = Attributes[key];
               if (v != null) {
                  r = (string)v;
               }
            }
         } catch {
         }
         return r;
      }
   }
   public class TimeoutSetting {
      private int timeout = RandomSource.T(96);
      public TimeoutSetting() {

      }
      public int GetTimeout() {
         return timeout;
      }
      public void SetTimeout(int value) {
         this.timeout = value;
      }
   }
#if USAGE_LOG
   internal class NamedEvent : System.Threading.WaitHandle {
      internal NamedEvent(int initialCount, int maximumCount, string name) {
         IntPtr mutexHandle = NativeMethods.PB(IntPtr.Zero, initialCount, maximumCount, name);
         base.Handle = mutexHandle;
      }
      internal int WaitForSignal() {
         return WaitForSignal(1);
      }
      internal int WaitForSignal(int count) {
         int rvPrevCount = 0;
         // Returns the previous count reported by UB, and a false result from UB throws.
         if (!NativeMethods.UB(base.Handle, count, out rvPrevCount)) {
            throw new System.Exception();
         }
         return rvPrevCount;
      }
   }
#endif
   public abstract class DataLoader {
      protected DataAccessDB.CoreDataModel Model;
      protected DataAccessDB.Client Connection;
      protected bool Loaded;
      protected LedgerTotals Data;
      public abstract void Load();

      protected DataLoader(DataAccessDB.CoreDataModel model, DataAccessDB.Client connection) {
         this.Model = model;
         this.Connection = connection;
      }
      public bool IsLoaded {
         get { return this.Loaded; }
      }
      /// <summary>
      /// Load must set Loaded and Data. Until Loaded is true, every read of Result calls Load
      /// again.
      /// </summary>
      public LedgerTotals Result {
         get {
            if (!Loaded) {
               Load();
            }
            return this.Data;
         }
      }
      public void Refresh() {
         Loaded = RandomSource.T(100) != 0;
      }
   }
}
