using System;
using System.IO;
using DataManager.Entity;

namespace DataManager.Tests
{
    /// <summary>
    /// The main database of this test run, in a fresh temporary folder. The services are
    /// singletons that keep the first main database they see, so every test in this process
    /// opens the main database through here first.
    /// </summary>
    internal static class MainDb
    {
        public static readonly DataService Ds;

        static MainDb()
        {
            UserSettings.MAIN_MDB_DATABASE_PATH = Path.Combine(NewProcess.NewFolder(), "main.mdb");
            Ds = DataService.instance();
        }

        public static Customer NewCustomer(string title)
        {
            var customer = new Customer { Id = Ds.GenerateNewId(), Title = title };
            Ds.Add(customer);
            return customer;
        }

        public static AppOrder NewOrder(Customer customer, string number)
        {
            var order = new AppOrder { Id = Ds.GenerateNewId(), Customer = customer, OrderNumber = number };
            Ds.Add(order);
            return order;
        }

        public static Material NewMaterial(string title)
        {
            var material = new Material { Id = Ds.GenerateNewId(), Title = title, Thickness = 16 };
            Ds.Add(material);
            return material;
        }

        public static Sheet NewSheet(Material material, double length, double width, int quantity)
        {
            var sheet = new Sheet { Id = Ds.GenerateNewId(), Material = material, Length = length, Width = width, Quantity = quantity };
            Ds.Add(sheet);
            return sheet;
        }

        public static Part NewPart(AppOrder order, Material material, int number, double length, double width)
        {
            var part = new Part { Id = Ds.GenerateNewId(), AppOrder = order, Material = material, Numbr = number, Length = length, Width = width };
            Ds.Add(part);
            return part;
        }
    }

    /// <summary>
    /// Folders for test databases, and test code run in a new application domain: the library's
    /// singletons, its id generator and UserSettings start anew there, as in a new process. The
    /// code is a delegate that captures nothing; it reads its inputs and leaves its result with
    /// AppDomain.GetData/SetData.
    /// </summary>
    internal static class NewProcess
    {
        static NewProcess()
        {
            // Under Mono the test runner's application domain has a base directory without the
            // trailing separator that a program's own has; the library's paths get it back.
            string appBase = AppDomain.CurrentDomain.BaseDirectory;
            if (!appBase.EndsWith("/"))
            {
                SystemSettings.TEMPLATE_MDB_DATABASE_PATH = SystemSettings.TEMPLATE_MDB_DATABASE_PATH.Insert(appBase.Length, "/");
                SystemSettings.UPGRADE_MDB_DATABASE_PATH = SystemSettings.UPGRADE_MDB_DATABASE_PATH.Insert(appBase.Length, "/");
            }
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "DataManager.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static object Run(CrossAppDomainDelegate body, params object[] nameValuePairs)
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ApplicationBase = setup.ApplicationBase.TrimEnd('/') + "/";
            AppDomain domain = AppDomain.CreateDomain("NewProcess" + Guid.NewGuid().ToString("N"), null, setup);
            try
            {
                for (int i = 0; i < nameValuePairs.Length; i += 2)
                {
                    domain.SetData((string)nameValuePairs[i], nameValuePairs[i + 1]);
                }
                domain.DoCallBack(body);
                return domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public static object Data(string name)
        {
            return AppDomain.CurrentDomain.GetData(name);
        }

        public static void Result(object value)
        {
            AppDomain.CurrentDomain.SetData("result", value);
        }
    }
}
