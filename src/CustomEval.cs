using System;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using System.Runtime.CompilerServices;

[assembly: CLSCompliantAttribute(true)]
[CompilerGlobalScope()]
public class ScriptImportScope : GlobalScope
{
   /// <summary>
   /// Shares the parent scope's engine so imports land in the same execution environment.
   /// </summary>
   public ScriptImportScope(GlobalScope parent) : base(parent, parent.engine)
   {}
   public Object ImportSystemData() { Import.JScriptImport("System.Data", engine); return null; }
}

[Serializable()]
public class CustomEval :
   Microsoft.JScript.INeedEngine
{

   [JSFunctionAttribute (JSFunctionAttributeEnum.HasEngine)]
   public static System.Object eval(System.Object strExp)
   {
      System.Object return_value = null;

      // Create the vsa engine, used to identify the execution environment
      VsaEngine engine;
      engine = VsaEngine.CreateEngineWithType (typeof(CustomEval).TypeHandle);
      
      // Push a local stack frame so that the compiler will be able to see the variables defined
      // in this file as locals
      // First, declare the variables that you want to be considered locals, giving their names, types, and
      // their order on the stack
      JSLocalField [] local_variables;
      local_variables = new JSLocalField []{
                              new JSLocalField ("strExp", typeof(System.Object).TypeHandle, 0)
                              ,new JSLocalField ("return value", typeof(System.Object).TypeHandle, 1)
                              };
      // Create the stack frame
      
      StackFrame.PushStackFrameForStaticMethod (typeof(CustomEval).TypeHandle, local_variables, engine);
      try {
         // locals are initialized based on their order on the stack
         // replace the default value of local variables that were passed as arguments
         Object[] locals = ((StackFrame)engine.ScriptObjectStackTop()).localVars;
         // Slot indices must match the order numbers given in local_variables; a mismatch binds
         // the wrong value to a name.
         locals [0] = strExp;
         locals [1] = return_value;
      
      // The string is compiled and run against this call's own engine, so names it declares or
      // assigns live on the pushed frame, not in any shared scope.
      Object result = Microsoft.JScript.Eval.JScriptEvaluate(strExp, null, engine);
      
      // update local variables
      Object[] local_var_values = ((StackFrame)engine.ScriptObjectStackTop()).localVars;
      // Read the slots back after evaluation because the script may have reassigned strExp or the
      // local through the frame.
      strExp = local_var_values [0];
      return_value = local_var_values [1];
      // The evaluated result overrides whatever the script left in the local slot.
      return_value = result;

      // update local variable
      Object[] curr_locals = ((StackFrame)engine.ScriptObjectStackTop()).localVars;
      curr_locals [0] = strExp;
      curr_locals [1] = return_value;
      }
      finally {
         // always clean up
         engine.PopScriptObject ();
      }
      return return_value;
   }

   private void InitializeComponent()
   {
   }

#region Vsa Engine handling

   public CustomEval()
   {
      InitializeComponent();
   }

   /// <summary>
   /// The engine is not serialized, so a deserialized instance builds a new one on first use.
   /// </summary>
   [NonSerialized]
   private VsaEngine m_engine;

   VsaEngine INeedEngine.GetEngine()
   {
      // The engine is created lazily on first request and then reused until SetEngine replaces it.
      if (m_engine == null)
         m_engine = VsaEngine.CreateEngineWithType (typeof(CustomEval).TypeHandle);
      return m_engine;
   }

   void INeedEngine.SetEngine(VsaEngine engine)
   {
      m_engine = engine;
   }
   #endregion
}
