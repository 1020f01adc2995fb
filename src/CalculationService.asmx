<%@ WebService Language="C#" Class="SpreadsheetWebIO.CalculationService" %>
