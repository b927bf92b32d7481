// The start: plays Unity's part on the engine stand-in's driver. It loads scene 0 (the menu), or the tool's scene its
// command line names, in the folder that holds Assets/ as the editor does; then it reads the player's input from
// standard input, one command a line:
//   frames N                      runs N frames
//   click Type.Method [argument]  calls that handler on the scene's object of that type, as a button would; the billing
//                                 service's callback and what runs on a completed payment are not buttons and are refused
//   quit                          quits the application
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        if (args.Length > 0) Environment.CurrentDirectory = AppContext.BaseDirectory;
        Driver.LoadScene(args.Length > 0 ? Scenes.Named[args[0]] : 0);
        string line;
        while (!Driver.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "frames" && words.Length == 2) Driver.Step(int.Parse(words[1]));
            else if (words[0] == "click" && words.Length >= 2 && words[1].Contains(".")) Click(words[1], words.Length == 3 ? words[2] : null);
            else if (words[0] == "quit") Application.Quit();
            else Console.WriteLine("Commands: frames N | click Type.Method [argument] | quit");
        }
    }

    static readonly string[] PaymentOnly = { "AndroidManager.GetJavaResulte_jinli", "AndroidManager.DaoJu", "MenuScreenController.StartGameBuyGiftBag" };

    public static void Click(string handler, string argument)
    {
        if (PaymentOnly.Contains(handler)) { Console.WriteLine(handler + " runs only on the billing service's completed payment, not on a click."); return; }
        string typeName = handler.Substring(0, handler.LastIndexOf('.')), methodName = handler.Substring(handler.LastIndexOf('.') + 1);
        MonoBehaviour target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == typeName);
        if (target == null) { Console.WriteLine("No active " + typeName + " in the scene."); return; }
        MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
        if (method == null) { Console.WriteLine(typeName + " has no handler " + methodName + (argument == null ? "()" : "(argument)") + "."); return; }
        object[] args = argument == null ? null : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
        try { method.Invoke(target, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    static object Convert(string value, Type type)
    {
        return type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
