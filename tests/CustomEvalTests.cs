/*
 * Tests CustomEval in three ways: eval runs each script with its own locals, importing System.Data
 * makes DataTable usable, and a holder's engine is made once, can be replaced, and is dropped by
 * DataContract serialization.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using Xunit;

public class CustomEvalTests
{
   [Fact]
   public void EvalRunsOnItsOwnEngineWithItsLocals()
   {
      Assert.Equal(42.0, CustomEval.eval("var x = 6; x * 7"));
      // Expects strExp to hold the source text itself, since "strExp.length" is 13 characters.
      Assert.Equal(13.0, CustomEval.eval("strExp.length"));
      // The x declared by the earlier call must not persist into this one.
      Assert.Equal("undefined", CustomEval.eval("typeof x"));
      Assert.ThrowsAny<Exception>(() => CustomEval.eval("var = ;"));
   }

   [Fact]
   public void ImportSystemDataLetsScriptsUseDataTable()
   {
      VsaEngine engine = ((INeedEngine)new CustomEval()).GetEngine();
      String script = "var t = new DataTable('orders'); t.Columns.Add('id'); t.TableName + ' ' + t.Columns.Count";
      // Before the import, DataTable is not defined, so the script must throw.
      Assert.ThrowsAny<Exception>(() => Eval.JScriptEvaluate(script, null, engine));
      new ScriptImportScope(new GlobalScope(null, engine)).ImportSystemData();
      Assert.Equal("orders 1", Eval.JScriptEvaluate(script, null, engine));
   }

   [Fact]
   public void EngineIsMadeOnceReplacedAndNotSerialized()
   {
      INeedEngine holder = new CustomEval();
      VsaEngine first = holder.GetEngine();
      Assert.Same(first, holder.GetEngine());
      VsaEngine other = VsaEngine.CreateEngineWithType(typeof(CustomEval).TypeHandle);
      holder.SetEngine(other);
      Assert.Same(other, holder.GetEngine());

      DataContractSerializer serializer = new DataContractSerializer(typeof(CustomEval));
      MemoryStream stream = new MemoryStream();
      serializer.WriteObject(stream, holder);
      stream.Position = 0;
      INeedEngine copy = (INeedEngine)serializer.ReadObject(stream);
      // After the round trip, the copy must still supply an engine, but a new one rather than the
      // engine set before.
      Assert.NotNull(copy.GetEngine());
      Assert.NotSame(other, copy.GetEngine());
   }
}
