<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="Newtonsoft.Json.Linq" %>
<%@ Import Namespace="EvveNix" %>
<script runat="server">
    // The DBF export's 43 columns, in the order DBFHelper writes them.
    const string DbfKeys = "USERNAME JG_ZC CF_XM CF_BH CF_JDSJ CF_BAH CF_ZJLX CF_ZJHM CF_CSRQ CF_GJ CF_MZ CF_HJ_S CF_HJ_SD CF_HJ_XQ CF_HJ_QHDM CF_JZD_S CF_JZD_SD CF_JZD_XQ CF_JZ_QHDM CF_YC CF_CC CF_YFZC CF_GWYS CF_FMDD CF_FMFS CF_FMRQ FMTS FM_XB1 FM_RSJJ1 FM_PF1 FM_XB2 FM_RSJJ2 FM_PF2 FM_XB3 FM_RSJJ3 FM_PF3 FM_XB4 FM_RSJJ4 FM_PF4 JG_DWFZR JG_TBR JG_LXDH JG_BCRQ";

    // One row per name in ?name=a,b; ?ok=true,false gives each row's flag.
    DataTable BuildTable()
    {
        DataTable table = new DataTable("Sheet1");
        table.Columns.Add("name", typeof(string)).Caption = "姓名";
        table.Columns.Add("ok", typeof(bool)).Caption = "合格";
        string[] names = (Request["name"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        string[] oks = (Request["ok"] ?? "").Split(',');
        for (int i = 0; i < names.Length; i++)
        {
            table.Rows.Add(names[i], i < oks.Length && oks[i] == "true");
        }
        return table;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        DataTable table = BuildTable();
        DataSet ds = new DataSet();
        ds.Tables.Add(table);
        switch (Request["job"])
        {
            case "dbf":
                JArray records = new JArray();
                foreach (DataRow row in table.Rows)
                {
                    JObject record = new JObject();
                    foreach (string key in DbfKeys.Split(' '))
                    {
                        record[key] = Request[key] ?? "";
                    }
                    record["CF_XM"] = row["name"].ToString();
                    records.Add(record);
                }
                Response.Write(DBFHelper.FmjlDBFCreat(Request["dwid"], Request["file"], records, Request));
                break;
            case "excel":
                JExcel.ExeportExcel(ds, "Sheet1", "1", Request["file"], this);
                if (table.Rows.Count == 0)
                {
                    return; // the page renders, with the alert that there is nothing to export
                }
                break;
            case "json":
                Response.Write(JExcel.JQExeportExcel(ds, "Sheet1", "1", Request["file"], Request));
                break;
            case "render":
                Response.BinaryWrite(JExcel.RenderToExcel(table, Request["title"], Request["template"], "~/Print/", 1, Context).ToArray());
                break;
            case "speech":
                Response.Write(speechHelper.SaveMp3(Request, Request["czyid"], Request["text"]));
                break;
        }
        Response.End();
    }
</script>
<html>
<body>
    <form runat="server"></form>
</body>
</html>
