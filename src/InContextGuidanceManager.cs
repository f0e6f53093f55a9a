using System.Windows;
using System.Windows.Controls;

using BelneLia.RensaVex.Infrastructure;
using BelneLia.LanroVex.MMControls;
using BelneLia.InContextGuidance.CfsNet;
using BelneLia.InContextGuidance.ExchangeIntegration;
using BelneLia.InContextGuidance.Widgets;

using Microsoft.Practices.Composite.Logging;

using HysysShell;
