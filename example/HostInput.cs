using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 玩家的输入：一行一个操作，在帧之间执行（鼠标与渲染的替代）
/// "Type.Method [arg]" 调用场景中该对象的处理函数；"pick 名字 序号" 选下拉项；"fill 名字 文本" 填输入框；"screen" 打印可见文本
/// 类型或名字后加 "#N" 取同名的第N个（从1数起，可见的优先），如列表的克隆
/// </summary>
public static class HostInput
{
    /// <summary>
    /// Lines from the reader thread wait here for the main thread. BeforeFrame and _takeLine both
    /// take from this queue, so a dialog answer consumes the next line in order.
    /// </summary>
    static BlockingCollection<string> m_kLines = new BlockingCollection<string>();

    public static void Begin(TextReader kReader)
    {
        //文件夹、文件对话框以下一行作为回答
        UT_WinDLL.ReadLine = _takeLine;

        // A blocking ReadLine runs on its own thread so frames keep running. CompleteAdding at end
        // of input lets BeforeFrame report the stop.
        Thread kThread = new Thread(() =>
        {
            string strLine;
            while ((strLine = kReader.ReadLine()) != null)
            {
                m_kLines.Add(strLine);
            }
            m_kLines.CompleteAdding();
        });
        // A background thread does not keep the process alive after the main loop ends.
        kThread.IsBackground = true;
        kThread.Start();
    }

    //每帧开始时执行已收到的输入；输入结束则停止运行
    public static bool BeforeFrame()
    {
        string strLine;
        while (m_kLines.TryTake(out strLine))
        {
            Execute(strLine);
        }
        // IsCompleted turns true only once adding has ended and the queue is empty, so lines read
        // before end of input still run.
        return !m_kLines.IsCompleted;
    }

    public static void Execute(string strLine)
    {
        // The command is split off at the first space. The rest is split once more into name and
        // text, so "fill Name a b" puts "a b" into the field.
        string[] kParts = strLine.Trim().Split(new char[] { ' ' }, 2);
        string strArg = kParts.Length > 1 ? kParts[1].Trim() : null;
        string[] kNameArg = (strArg ?? "").Split(new char[] { ' ' }, 2);
        switch (kParts[0])
        {
            case "":
                return;
            case "screen":
                PrintScreen();
                return;
            case "pick":
                Dropdown kDropdown = _find<Dropdown>(kNameArg[0]);
                if (kDropdown != null && kNameArg.Length > 1)
                {
                    // The number is the option index, not the option text.
                    kDropdown.value = int.Parse(kNameArg[1]);
                }
                return;
            case "fill":
                InputField kInput = _find<InputField>(kNameArg[0]);
                if (kInput != null)
                {
                    kInput.text = kNameArg.Length > 1 ? kNameArg[1] : "";
                }
                return;
        }

        // The method name follows the last dot, so "A.B.Run" looks for "A.B". A line with no dot,
        // or one that starts with a dot, is rejected.
        int iDot = kParts[0].LastIndexOf('.');
        if (iDot <= 0)
        {
            Console.WriteLine("unknown input: " + strLine);
            return;
        }
        //按类型名找，再按对象名找有该处理函数的组件
        string strName = kParts[0].Substring(0, iDot);
        string strMethod = kParts[0].Substring(iDot + 1);
        Component kTarget = null;
        MethodInfo kMethod = null;
        foreach (Component kCom in _targets(strName))
        {
            // PointerEventData parameters are not counted. A handler taking only that parameter
            // matches a line without an argument; a handler with one other parameter matches a
            // line with an argument.
            kMethod = kCom.GetType()
                .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .FirstOrDefault(m => m.Name == strMethod && m.GetParameters().Count(p => p.ParameterType != typeof(PointerEventData)) == (strArg == null ? 0 : 1));
            if (kMethod != null)
            {
                kTarget = kCom;
                break;
            }
        }
        if (kMethod == null)
        {
            Console.WriteLine("no such handler: " + kParts[0]);
            return;
        }

        // Every parameter gets the same argument text, and PointerEventData gets a new instance.
        object[] kArgs = kMethod.GetParameters().Select(p => _convert(strArg, p.ParameterType)).ToArray();
        try
        {
            kMethod.Invoke(kMethod.IsStatic ? null : kTarget, kArgs);
        }
        catch (TargetInvocationException e)
        {
            // Exceptions thrown inside the handler are logged, not rethrown, so later input lines
            // still run.
            Debug.LogError(e.InnerException);
        }
    }

    //渲染的替代：可见的文本与输入框及其对象名
    public static void PrintScreen()
    {
        // The list is copied first, so the scene can change while printing.
        foreach (GameObject kGo in Player.Objects.Where(go => go.activeInHierarchy).ToList())
        {
            Text kText = kGo.GetComponent<Text>();
            InputField kInput = kGo.GetComponent<InputField>();
            Dropdown kDropdown = kGo.GetComponent<Dropdown>();
            Slider kSlider = kGo.GetComponent<Slider>();
            if (kText != null && !string.IsNullOrEmpty(kText.text)) Console.WriteLine(kGo.name + ": " + kText.text);
            if (kInput != null) Console.WriteLine(kGo.name + " [" + kInput.text + "]");
            if (kDropdown != null) Console.WriteLine(kGo.name + " <" + kDropdown.value + "> " + string.Join(" | ", kDropdown.options.Select(o => o.text)));
            if (kSlider != null) Console.WriteLine(kGo.name + " =" + kSlider.value.ToString("f2"));
        }
    }

    static string _takeLine()
    {
        string strLine;
        // This blocks until a line arrives. It returns null once input has ended and the queue is
        // empty.
        return m_kLines.TryTake(out strLine, Timeout.Infinite) ? strLine : null;
    }

    //"类型[#N]"的组件，再"名字[#N]"的对象的组件；场景中可见的优先
    static IEnumerable<Component> _targets(string strName)
    {
        // "Name#2" gives name "Name" and number 2. Without "#" the number is 0 and every match is
        // kept.
        string[] kNameNo = strName.Split('#');
        int iNo = kNameNo.Length > 1 ? int.Parse(kNameNo[1]) : 0;
        List<GameObject> kObjects = Player.Objects.ToList();
        // Active objects come first, so #N counts visible matches before hidden ones.
        kObjects = kObjects.Where(go => go.activeInHierarchy).Concat(kObjects.Where(go => !go.activeInHierarchy)).ToList();
        IEnumerable<Component> kByType = kObjects.SelectMany(go => go.GetComponents<Component>()).Where(c => c.GetType().Name == kNameNo[0]);
        IEnumerable<GameObject> kByName = kObjects.Where(go => go.name == kNameNo[0]);
        if (iNo > 0)
        {
            // #1 is the first match. Type matches still come before name matches in the result.
            kByType = kByType.Skip(iNo - 1).Take(1);
            kByName = kByName.Skip(iNo - 1).Take(1);
        }
        return kByType.Concat(kByName.SelectMany(go => go.GetComponents<Component>()));
    }

    static T _find<T>(string strName) where T : Component
    {
        T kFound = _targets(strName).OfType<T>().FirstOrDefault();
        if (kFound == null)
        {
            Console.WriteLine("not in the scene: " + strName);
        }
        return kFound;
    }

    static object _convert(string strArg, Type kType)
    {
        if (kType == typeof(PointerEventData)) return new PointerEventData();
        if (kType.IsEnum) return Enum.Parse(kType, strArg);
        return Convert.ChangeType(strArg, kType);
    }
}
