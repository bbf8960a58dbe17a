// Stand-in for Microsoft.JScript, the JScript .NET runtime, which no registry serves here: only the
// members src/CustomEval.cs calls. The scripts themselves run on the Jint interpreter.
using System;
using System.Collections.Generic;
using System.Reflection;
using Jint.Runtime.Interop;
using Microsoft.JScript.Vsa;

namespace Microsoft.JScript.Vsa
{
   public class VsaEngine
   {
      internal readonly Jint.Engine jint = new Jint.Engine();
      internal readonly Stack<Object> scriptObjects = new Stack<Object>();

      public static VsaEngine CreateEngineWithType(RuntimeTypeHandle type)
      {
         return new VsaEngine();
      }
      public Object ScriptObjectStackTop() { return scriptObjects.Peek(); }
      public void PopScriptObject() { scriptObjects.Pop(); }
   }
}

namespace Microsoft.JScript
{
   public enum JSFunctionAttributeEnum { HasEngine }

   public class JSFunctionAttribute : Attribute
   {
      public JSFunctionAttribute(JSFunctionAttributeEnum value) {}
   }

   public interface INeedEngine
   {
      VsaEngine GetEngine();
      void SetEngine(VsaEngine engine);
   }

   public class GlobalScope
   {
      public VsaEngine engine;
      /// <summary>
      /// The parent scope is ignored here, while in JScript .NET a GlobalScope keeps its parent for
      /// name lookup.
      /// </summary>
      public GlobalScope(GlobalScope parent, VsaEngine engine) { this.engine = engine; }
   }

   public class JSLocalField
   {
      internal readonly String name;
      internal readonly int slotNumber;
      public JSLocalField(String name, RuntimeTypeHandle type, int slotNumber)
      {
         this.name = name;
         this.slotNumber = slotNumber;
      }
   }

   public class StackFrame
   {
      public Object[] localVars;
      internal JSLocalField[] fields;

      public static void PushStackFrameForStaticMethod(RuntimeTypeHandle thisclass, JSLocalField[] fields, VsaEngine engine)
      {
         StackFrame frame = new StackFrame();
         frame.fields = fields;
         frame.localVars = new Object[fields.Length];
         engine.scriptObjects.Push(frame);
      }
   }

   public class Eval
   {
      // The top frame's locals are script variables; what the script leaves in them is written back.
      public static Object JScriptEvaluate(Object source, Object unsafeOption, VsaEngine engine)
      {
         // unsafeOption is ignored here, while JScript .NET reads it to choose whether the
         // evaluated code runs unrestricted.
         if (!(source is String))
            return source;
         engine.scriptObjects.TryPeek(out Object top);
         StackFrame frame = top as StackFrame;
         JSLocalField[] fields = frame?.fields ?? new JSLocalField[0];
         foreach (JSLocalField field in fields)
            engine.jint.SetValue(field.name, frame.localVars[field.slotNumber]);
         Object result = engine.jint.Evaluate((String)source).ToObject();
         foreach (JSLocalField field in fields)
            frame.localVars[field.slotNumber] = engine.jint.GetValue(field.name).ToObject();
         return result;
      }
   }

   public class Import
   {
      // Sets by name the public types of the namespace that its assembly, a facade, forwards.
      public static void JScriptImport(String name, VsaEngine engine)
      {
         Assembly assembly = Assembly.Load(name);
         Type[] forwarded;
         try {
            forwarded = assembly.GetForwardedTypes();
         }
         catch (ReflectionTypeLoadException e) {
            forwarded = e.Types;
         }
         foreach (Type type in forwarded)
            if (type != null && type.IsPublic && type.Namespace == name)
               engine.jint.SetValue(type.Name, TypeReference.CreateTypeReference(engine.jint, type));
      }
   }
}
