/*
 * Builds the fixed tree of browser node metadata, fills a catalog with it, and passes the same
 * catalog to a long run of per-type registrars. RegisterBuiltInMetadata registers two roots that
 * have no parent. It then registers folder nodes, each attached to a root or to another folder
 * through a by-name child matching rule, and between them calls the registrars for what those
 * folders hold. One of those calls is RegisterNewExtensionMetadata, which asks the app session at
 * run time for extension unit operation types and registers each new one through
 * ODFFormUnitOpBrowserMetadata. The static registeredExtensions list is the only state kept
 * between calls, and it stops the same extension type name from being registered twice.
 */
using System.Collections.Generic;
using System.Linq;


using BelneLia.RensaVex.Infrastructure;

namespace RensaVex.Modules.HysysBrowser {
	/// <summary>
	/// Holds no instance state. The only field is the registeredExtensions list, which lives as
	/// long as the type is loaded and is shared by every caller.
	/// </summary>
	static class BuiltinBrowserMetadata {
		/// <summary>
		/// Registration runs strictly top to bottom: both roots, then the RootNode folders, then
		/// the per-type registrars, and last each PropertiesRootNode folder followed by its own
		/// sub-folders or registrars. Ordinal values do not follow this order. Workbook, the third
		/// folder registered, has Ordinal 3, while UnitOps, the first, has 4. Moving a block
		/// changes the registration order but not the Ordinal it carries.
		/// </summary>
		internal static void RegisterBuiltInMetadata(IHysysBrowserMetadataCatalog catalog) {
			// root nodes
			catalog.RegisterMetadata(new BrowserNodeMetadata() {
				NodeId = "RootNode",
				FormFilter = BrowserFormType.Mixed,
				UseChildTypeAsDefaultKey = false,
				IsBuiltIn = true,
			});

			// Has the same settings as RootNode. The two roots are the only nodes registered
			// directly here that have no Ordinal and no MatchingRules, and the only ones with
			// UseChildTypeAsDefaultKey false. Every folder below names one of them, or OilManager,
			// as its ParentNodeId.
			catalog.RegisterMetadata(new BrowserNodeMetadata() {
				NodeId = "PropertiesRootNode",
				FormFilter = BrowserFormType.Mixed,
				UseChildTypeAsDefaultKey = false,
				IsBuiltIn = true,
			});

			// First folder under RootNode. Its NodeId is "RootNode." plus the rule's ChildKey, a
			// pattern that every RootNode folder here follows. UnitOps and Streams are the only
			// folders in this method registered without a DefaultFormProgId.
			catalog.RegisterMetadata(new BrowserNodeMetadata() {
				Ordinal = 4,
				NodeId = "RootNode.UnitOps",
				UseChildTypeAsDefaultKey = true,
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						// The parent is named only by this string, which is spelled the same as
						// the root's NodeId. Renaming a root means editing every rule that carries
						// its id.
						ParentNodeId = "RootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "UnitOps"
					}
				}
			});

			// Same shape as UnitOps, but matched by the child name Streams and given Ordinal 5.
			catalog.RegisterMetadata(new BrowserNodeMetadata() {
				Ordinal = 5,
				NodeId = "RootNode.Streams",
				UseChildTypeAsDefaultKey = true,
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "RootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Streams"
					}
				}
			});

			// Workbook has the lowest Ordinal of the RootNode folders (3), although it is
			// registered after UnitOps and Streams. It is the only node in this method with
			// IgnoreChildPaths set. The local variable only feeds the RegisterMetadata call below.
			BrowserNodeMetadata NodeMetadataMbManagementRoot = new BrowserNodeMetadata() {
				Ordinal = 3,
				NodeId = "RootNode.Workbook",
				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "RootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Workbook"
					}
				},
				IgnoreChildPaths = true
			};
			catalog.RegisterMetadata(NodeMetadataMbManagementRoot);

			// The NodeId keeps the space from the child name, so ids here are free-form strings.
			// The ChildKey carries the exact child name, spaces included.
			catalog.RegisterMetadata(new BrowserNodeMetadata() {
				Ordinal = 6,
				NodeId = "RootNode.Stream Analysis",

				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "RootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Stream Analysis"
					}
				}
			});

			// Ordinal 7 is also used by PropertiesRootNode.Components. Ordinal values in this
			// method are distinct only among nodes that share a parent.
			BrowserNodeMetadata NodeMetadataMbUtilities = new BrowserNodeMetadata() {
				Ordinal = 7,
				NodeId = "RootNode.Equipment Design",
				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "RootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Equipment Design"
					}
				}
			};
			catalog.RegisterMetadata(NodeMetadataMbUtilities);

			// Model Analysis and Parameter Analysis, below, take Ordinals 8 and 9 and otherwise
			// repeat the settings of the folders around them.
			catalog.RegisterMetadata(new BrowserNodeMetadata() {
				Ordinal = 8,
				NodeId = "RootNode.Model Analysis",
				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "RootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Model Analysis"
					}
				}
			});

			catalog.RegisterMetadata(new BrowserNodeMetadata() {
				Ordinal = 9,
				NodeId = "RootNode.Parameter Analysis",

				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "RootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Parameter Analysis"
					}
				}
			});

			// Data Tables and Strip Charts are built into locals before they are registered, like
			// Workbook and Equipment Design. The locals are not read again, so the effect is the
			// same as registering inline.
			BrowserNodeMetadata NodeMetadataMbDataTablesRoot = new BrowserNodeMetadata() {
				Ordinal = 10,
				NodeId = "RootNode.Data Tables",
				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "RootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Data Tables"
					}
				}
			};
			catalog.RegisterMetadata(NodeMetadataMbDataTablesRoot);

			BrowserNodeMetadata NodeMetadataMbStripChartRoot = new BrowserNodeMetadata() {
				Ordinal = 11,
				NodeId = "RootNode.Strip Charts",
				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "RootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Strip Charts"
					}
				}
			};
			catalog.RegisterMetadata(NodeMetadataMbStripChartRoot);

			// This is the Case Studies folder node. The per-item case-study metadata, keyed by
			// "CASE STUDY", is registered separately by CaseStudiesBrowserMetadata further down.
			catalog.RegisterMetadata(new BrowserNodeMetadata() {
				Ordinal = 13,
				NodeId = "RootNode.Case Studies",
				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "RootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Case Studies"
					}
				}
			});

			// Data Fits carries 14, the highest Ordinal among the RootNode folders.
			catalog.RegisterMetadata(new BrowserNodeMetadata() {
				Ordinal = 14,
				NodeId = "RootNode.Data Fits",
				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "RootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Data Fits"
					}
				}
			});

			// From here, each call passes the same catalog to another registrar, and the
			// registrars run in exactly the order written. A registration that relies on one made
			// earlier keeps working only if this relative order is kept.
			EnergyStreamBrowserMetadata.Register(catalog);
			MaterialStreamBrowserMetadata.Register(catalog);
			ColumnInternalStreamBrowserMetadata.Register(catalog);
			BloStreamBrowserMetadata.Register(catalog);
			BlowdownStreamBrowserMetadata.Register(catalog);
			SeparatorBrowserMetadata.Register(catalog);
			Separator3PhaseBrowserMetadata.Register(catalog);
			TankBrowserMetadata.Register(catalog);
			CoolerBrowserMetadata.Register(catalog);
			HeaterBrowserMetadata.Register(catalog);
			LNGBrowserMetadata.Register(catalog);
			HeatExchangerBrowserMetadata.Register(catalog);
			AirCoolerBrowserMetadata.Register(catalog);
			FiredHeaterBrowserMetadata.Register(catalog);
			PlateBrowserMetadata.Register(catalog);
			PumpBrowserMetadata.Register(catalog);
			ExpanderBrowserMetadata.Register(catalog);
			CompressorBrowserMetadata.Register(catalog);
			GasPipeBrowserMetadata.Register(catalog);
			PipeSegmentBrowserMetadata.Register(catalog);
			FeederBlockBrowserMetadata.Register(catalog);
			AIModelMetadata.Register(catalog);
			MultiplierBrowserMetadata.Register(catalog);
			ValveBrowserMetadata.Register(catalog);
			ReliefValveBrowserMetadata.Register(catalog);
			SimpleSolidSeparatorBrowserMetadata.Register(catalog);
			CycloneBrowserMetadata.Register(catalog);
			HydrocycloneBrowserMetadata.Register(catalog);
			RotaryVacuumFilterBrowserMetadata.Register(catalog);
			BaghouseFilterBrowserMetadata.Register(catalog);
			MixerBrowserMetadata.Register(catalog);
			MakeupBrowserMetadata.Register(catalog);
			TeeBrowserMetadata.Register(catalog);
			CSTReactorBrowserMetadata.Register(catalog);
			PlugFlowReactorBrowserMetadata.Register(catalog);
			GibbsReactorBrowserMetadata.Register(catalog);
			EquilibriumReactorBrowserMetadata.Register(catalog);
			ConversionReactorBrowserMetadata.Register(catalog);
			YieldShiftReactorBrowserMetadata.Register(catalog);
			YieldReactorOpBrowserMetadata.Register(catalog);
			EmbeddedAICalcBrowserMetadata.Register(catalog);
			LiquidLiquidHydrocycloneBrowserMetadata.Register(catalog);
			NeutralizerBrowserMetadata.Register(catalog);
			PrecipitatorBrowserMetadata.Register(catalog);
			CrystallizerBrowserMetadata.Register(catalog);
			// Extension types are registered at this point in the sequence, after
			// CrystallizerBrowserMetadata and before DistColumnBrowserMetadata. Later calls of the
			// same method skip names that are already recorded, so only the first pass registers a
			// given name.
			RegisterNewExtensionMetadata(catalog);
			DistColumnBrowserMetadata.Register(catalog);
			RefAbsColumnBrowserMetadata.Register(catalog);
			ComponentSplitterBrowserMetadata.Register(catalog);
			FractionateBlockBrowserMetadata.Register(catalog);
			AbsorberColumnBrowserMetadata.Register(catalog);
			RebAbsColumnBrowserMetadata.Register(catalog);
			ShortCutColumnBrowserMetadata.Register(catalog);
			ThreePhaseColumnBrowserMetadata.Register(catalog);
			LiqLiqExButtonBrowserMetadata.Register(catalog);
			ReformerBrowserMetadata.Register(catalog);
			ReformerReactorSectionBrowserMetadata.Register(catalog);
			HydrocrackerBrowserMetadata.Register(catalog);
			HydrocrackerReactorSectionBrowserMetadata.Register(catalog);
			FCCBrowserMetadata.Register(catalog);
			FCCReactorSectionBrowserMetadata.Register(catalog);
			ManipulatorBrowserMetadata.Register(catalog);
			PetColBrowserMetadata.Register(catalog);
			PetFeederBrowserMetadata.Register(catalog);
			ProdBlenderBrowserMetadata.Register(catalog);
			PSRBrowserMetadata.Register(catalog);
			HYPlanOpBrowserMetadata.Register(catalog);
			IsomBrowserMetadata.Register(catalog);
			HTROpBrowserMetadata.Register(catalog);
			MBReactorBrowserMetadata.Register(catalog);
			CokerBrowserMetadata.Register(catalog);
			VisbreakerBrowserMetadata.Register(catalog);
			VisbreakerWithSoakerBrowserMetadata.Register(catalog);
			VisbreakerWithNoSoakerBrowserMetadata.Register(catalog);
			AlkylationBrowserMetadata.Register(catalog);
			HFAlkylationBrowserMetadata.Register(catalog);
			HydroTreaterNHTBrowserMetadata.Register(catalog);
			HydroTreaterHDSBrowserMetadata.Register(catalog);
			HydroTreaterSHUBrowserMetadata.Register(catalog);
			RefiningShortCutColumnBrowserMetaData.Register(catalog);
			ResidHydroprocessorBrowserMetaData.Register(catalog);
			SubFlowsheetBrowserMetadata.Register(catalog);
			ColumnFlowsheetBrowserMetadata.Register(catalog);
			SRUSubFlowsheetBrowserMetadata.Register(catalog);
			SRUAirDemandAnalyzerBrowserMetadata.Register(catalog);
			SRUReactionFurnaceBrowserMetadata.Register(catalog);
			SRUReactionFurnaceTCBrowserMetadata.Register(catalog);
			SRUWasteHeatExchangerBrowserMetadata.Register(catalog);
			SRUWasteHeatExchangerDoublePassBrowserMetadata.Register(catalog);
			SRUCondenserBrowserMetadata.Register(catalog);
			SRUFiredReheaterBrowserMetadata.Register(catalog);
			SRUSelOxConverterBrowserMetadata.Register(catalog);
			SRUCatalyticConverterBrowserMetadata.Register(catalog);
			SRUSubDewpointConverterBrowserMetadata.Register(catalog);
			SRUAmineAbsorberBrowserMetadata.Register(catalog);
			SRURedoxAbsorberBrowserMetadata.Register(catalog);
			SRURegenerableSO2AbsorberBrowserMetadata.Register(catalog);
			SRUNonRegenerableSO2AbsorberBrowserMetadata.Register(catalog);
			SRUReducingGasGeneratorBrowserMetadata.Register(catalog);
			SRUQuenchSectionBrowserMetadata.Register(catalog);
			SRUQuenchTowerBrowserMetadata.Register(catalog);
			SRUHydrogenationBedBrowserMetadata.Register(catalog);
			SRUSaturatorBrowserMetadata.Register(catalog);
			SRUCoalescerBrowserMetadata.Register(catalog);
			SRUCatIncineratorBrowserMetadata.Register(catalog);
			SRUIncineratorBrowserMetadata.Register(catalog);
			SRUDegasserBrowserMetadata.Register(catalog);
			AdjustBrowserMetadata.Register(catalog);
			SetBrowserMetadata.Register(catalog);
			RecycleBrowserMetadata.Register(catalog);
			SpreadsheetBrowserMetadata.Register(catalog);
			SelectorBlockBrowserMetadata.Register(catalog);
			StreamCutterBrowserMetadata.Register(catalog);
			ControllerSPLTBrowserMetadata.Register(catalog);
			ControllerRATOBrowserMetadata.Register(catalog);
			ControllerPIDBrowserMetadata.Register(catalog);
			ControllerMPCBrowserMetadata.Register(catalog);
			ControllerDMCBrowserMetadata.Register(catalog);
			ControllerSurgeBrowserMetadata.Register(catalog);
			DigitalBrowserMetadata.Register(catalog);
			TransferFunctionBlockBrowserMetadata.Register(catalog);
			BalanceBrowserMetadata.Register(catalog);
			LinkOpPaletteButtonBrowserMetadata.Register(catalog);
			NotGateBrowserMetadata.Register(catalog);
			AndGateBrowserMetadata.Register(catalog);
			OrGateBrowserMetadata.Register(catalog);
			XORGateBrowserMetadata.Register(catalog);
			OffDlyGateBrowserMetadata.Register(catalog);
			OnDlyGateBrowserMetadata.Register(catalog);
			LatchGateBrowserMetadata.Register(catalog);
			CountupGateBrowserMetadata.Register(catalog);
			CountdownGateBrowserMetadata.Register(catalog);
			CauseAndEffectBrowserMetadata.Register(catalog);
			TraySectionBrowserMetadata.Register(catalog);
			ReboilerBrowserMetadata.Register(catalog);
			CondenserBrowserMetadata.Register(catalog);
			LumperBrowserMetadata.Register(catalog);
			DelumperBrowserMetadata.Register(catalog);
			BlackOilTranslatorBrowserMetadata.Register(catalog);
			PetroleumExpertsGapBrowserMetadata.Register(catalog);
			DaltaTorSubFlowsheetBrowserMetadata.Register(catalog);
			PipeSimNetworkBrowserMetadata.Register(catalog);
			DaltaTorBendBrowserMetadata.Register(catalog);
			DaltaTorComplexPipeSegmentBrowserMetadata.Register(catalog);
			DaltaTorMixerBrowserMetadata.Register(catalog);
			DaltaTorOrificeBrowserMetadata.Register(catalog);
			DaltaTorPipeSegmentBrowserMetadata.Register(catalog);
			DaltaTorSwageBrowserMetadata.Register(catalog);
			DaltaTorTeeBrowserMetadata.Register(catalog);
			DaltaTorValveBrowserMetadata.Register(catalog);
			DaltaTorPumpBrowserMetadata.Register(catalog);
			DaltaTorCompressorBrowserMetadata.Register(catalog);
			DaltaTorBoundaryNodeBrowserMetadata.Register(catalog);
			DaltaTorEnergyStreamBrowserMetadata.Register(catalog);
			DaltaTorMaterialStreamBrowserMetadata.Register(catalog);
			DaltaTorRefBlockBrowserMetadata.Register(catalog);
			BlowdownBrowserMetadata.Register(catalog);
			BloMixerBrowserMetadata.Register(catalog);
			BloOrificeBrowserMetadata.Register(catalog);
			BloPipeBrowserMetadata.Register(catalog);
			BloTeeBrowserMetadata.Register(catalog);
			BloVesselBrowserMetadata.Register(catalog);
			BloFeedBrowserMetadata.Register(catalog);
			BloHeatExchangerBrowserMetadata.Register(catalog);

			BoilingPointUtilBrowserMetadata.Register(catalog);
			CO2FreezeUtilBrowserMetadata.Register(catalog);
			ColdPropertyUtilBrowserMetadata.Register(catalog);
			CriticalPropUtilBrowserMetadata.Register(catalog);
			EnvelopeUtilBrowserMetadata.Register(catalog);
			HydrateUtilBrowserMetadata.Register(catalog);
			MasterPhaseEnveUtilBrowserMetadata.Register(catalog);
			PetAssayTableUtilBrowserMetadata.Register(catalog);
			PropertyTableUtilBrowserMetadata.Register(catalog);
			UserPropertyUtilBrowserMetadata.Register(catalog);
			FreeMercuryUtilBrowserMetadata.Register(catalog);
			AirCooledDesignUtilBrowserMetadata.Register(catalog);
			DepressuringUtilBrowserMetadata.Register(catalog);
			BlowdownUtilBrowserMetadata.Register(catalog);
			PipeSizingUtilBrowserMetadata.Register(catalog);
			PipeSizingUtilMgrBrowserMetadata.Register(catalog);
			ShellTubeDesignUtilBrowserMetadata.Register(catalog);
			TPSARTraySizingUtilBrowserMetadata.Register(catalog);
			TraySizingUtilBrowserMetadata.Register(catalog);
			VesselSizingUtilBrowserMetadata.Register(catalog);
			DetaReconUtilBrowserMetadata.Register(catalog);
			DerivativeUtilBrowserMetadata.Register(catalog);
			ProdAllocUtilBrowserMetadata.Register(catalog);
			PropBalnUtilBrowserMetadata.Register(catalog);
			HYPlanUtilBrowserMetadata.Register(catalog);
			ParametricUtilBrowserMetadata.Register(catalog);
			PimsSupportUtilBrowserMetadata.Register(catalog);
			SwingCutUtilBrowserMetadata.Register(catalog);
			CommonModelUtilityMetaData.Register(catalog);
			ProcessDataTableBrowserMetadata.Register(catalog);
			StripChartBrowserMetadata.Register(catalog);
			// DataRecorderBrowserMetadata and, on the next line, CaseStudiesBrowserMetadata each
			// register one node metadata object keyed by an upper-case string ("SCENARIO" and
			// "CASE STUDY"). Both use the same form ProgID string as the folders here.
			DataRecorderBrowserMetadata.Register(catalog);
			CaseStudiesBrowserMetadata.Register(catalog);
			DataFitBrowserMetadata.Register(catalog);
			DynamicAnalysisBrowserMetadata.Register(catalog);
			ACMOperBrowserMetadata.Register(catalog);

			// The dual-execution and EO registrars come after the utility and analysis registrars
			// and before the properties folders, which are registered last.
			DualExecutionAnalyzerBrowserMetadata.Register(catalog);
			DualExecutionCompressorBrowserMetadata.Register(catalog);
			DualExecutionExtractBrowserMetadata.Register(catalog);
			DualExecutionFlash2BrowserMetadata.Register(catalog);
			DualExecutionFlash3BrowserMetadata.Register(catalog);
			DualExecutionFSplitBrowserMetadata.Register(catalog);
			DualExecutionHeaterBrowserMetadata.Register(catalog);
			DualExecutionHeatExchangerBrowserMetadata.Register(catalog);
			DualExecutionHeatFluxTransferBrowserMetadata.Register(catalog);
			DualExecutionMeasurementBrowserMetadata.Register(catalog);
			DualExecutionMixerBrowserMetadata.Register(catalog);
			DualExecutionPetrofracColumnBrowserMetadata.Register(catalog);
			DualExecutionPipelineBrowserMetadata.Register(catalog);
			DualExecutionPumpBrowserMetadata.Register(catalog);
			DualExecutionRadfracColumnBrowserMetadata.Register(catalog);
			DualExecutionRCSTRBrowserMetadata.Register(catalog);
			DualExecutionRPlugBrowserMetadata.Register(catalog);
			DualExecutionRStoicBrowserMetadata.Register(catalog);
			DualExecutionRYieldBrowserMetadata.Register(catalog);
			DualExecutionSepBrowserMetadata.Register(catalog);
			DualExecutionValveBrowserMetadata.Register(catalog);

			EOCalculatorBrowserMetadata.Register(catalog);
			EOSubFlowsheetBrowserMetadata.Register(catalog);
			EOMeasurementBrowserMetadata.Register(catalog);


			// First PropertiesRootNode folder. Its NodeId ends in Components, but its rule matches
			// the child named Component Lists, so NodeId and ChildKey are set independently. The
			// same split appears for OilManager, AssayManager, BlendManager, ComponentMaps and
			// UserProperties. Unlike the later properties folders, this one uses the parameterless
			// constructor.
			catalog.RegisterMetadata(new BrowserNodeMetadata() {
				Ordinal = 7,
				NodeId = "PropertiesRootNode.Components",

				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "PropertiesRootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Component Lists"
					}
				}
			});

			// The component-list registrars run right after their folder, the same
			// folder-then-contents order used by every properties folder below.
			HysysCompListBrowserMetadata.Register(catalog);
			ApropCompListBrowserMetadata.Register(catalog);

			// From here on, each properties folder passes its parent's NodeId both to the
			// constructor and in the rule's ParentNodeId. The two strings are equal in every such
			// node, so moving a folder under another parent means changing both.
			catalog.RegisterMetadata(new BrowserNodeMetadata("PropertiesRootNode") {
				Ordinal = 8,
				NodeId = "PropertiesRootNode.Fluid Packages",

				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "PropertiesRootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Fluid Packages"
					}
				}
			});

			FluidPkgBrowserMetadata.Register(catalog);

			// Hypotheticals takes Ordinal 9, after Components at 7 and Fluid Packages at 8.
			catalog.RegisterMetadata(new BrowserNodeMetadata("PropertiesRootNode") {
				Ordinal = 9,
				NodeId = "PropertiesRootNode.Hypotheticals",
				UseChildTypeAsDefaultKey = true,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				FormFilter = BrowserFormType.Mixed,
				IsActionAllowed = false,
				IsBuiltIn = true,
				MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
						ParentNodeId = "PropertiesRootNode",
						MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
						ChildKey = "Hypotheticals"
					}
				}
			});

			HypoGroupBrowserMetadata.Register(catalog);

			// Oil Manager is the only node in this method with IsHidden set. It and its two child
			// folders are the only nodes here marked IsOil.
			catalog.RegisterMetadata(
				new BrowserNodeMetadata("PropertiesRootNode") {
					Ordinal = 11,
					NodeId = "PropertiesRootNode.OilManager",
					UseChildTypeAsDefaultKey = true,
					DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
					FormFilter = BrowserFormType.Mixed,
					IsActionAllowed = false,
					IsBuiltIn = true,
					IsHidden = true,
					MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
							ParentNodeId = "PropertiesRootNode",
							MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
							ChildKey = "Oil Manager"
						}
					},
					IsOil = true
				}
				);

			// AssayManager is parented by the hidden OilManager rather than by a root, so its rule
			// and its constructor both name "PropertiesRootNode.OilManager". Ordinal starts again
			// at 0 under this parent, and the matched child is Input Assay, not AssayManager.
			catalog.RegisterMetadata(
				new BrowserNodeMetadata("PropertiesRootNode.OilManager") {
					Ordinal = 0,
					NodeId = "PropertiesRootNode.OilManager.AssayManager",
					UseChildTypeAsDefaultKey = true,
					DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
					FormFilter = BrowserFormType.Mixed,
					IsActionAllowed = false,
					IsBuiltIn = true,
					MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
							ParentNodeId = "PropertiesRootNode.OilManager",
							MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
							ChildKey = "Input Assay"
						}
					},
					IsOil = true
				}
				);

			AssayManagerBrowserMetadata.Register(catalog);

			// BlendManager takes Ordinal 1 under OilManager and matches the child named Output
			// Blend.
			catalog.RegisterMetadata(
				new BrowserNodeMetadata("PropertiesRootNode.OilManager") {
					Ordinal = 1,
					NodeId = "PropertiesRootNode.OilManager.BlendManager",
					UseChildTypeAsDefaultKey = true,
					DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
					FormFilter = BrowserFormType.Mixed,
					IsActionAllowed = false,
					IsBuiltIn = true,
					MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
							ParentNodeId = "PropertiesRootNode.OilManager",
							MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
							ChildKey = "Output Blend"
						}
					},
					IsOil = true
				}
				);

			BlendManagerBrowserMetadata.Register(catalog);

			// Reactions returns to PropertiesRootNode with Ordinal 12, between Oil Manager at 11
			// and Component Maps at 13, and is not marked IsOil.
			catalog.RegisterMetadata(
				new BrowserNodeMetadata("PropertiesRootNode") {
					Ordinal = 12,
					NodeId = "PropertiesRootNode.Reactions",
					UseChildTypeAsDefaultKey = true,
					DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
					FormFilter = BrowserFormType.Mixed,
					IsActionAllowed = false,
					IsBuiltIn = true,
					MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
							ParentNodeId = "PropertiesRootNode",
							MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
							ChildKey = "Reactions"
						}
					},
				}
				);

			ReactionSetBrowserMetadata.Register(catalog);

			// Matches the child named Component Maps, and ComponentMapBrowserMetadata follows
			// immediately.
			catalog.RegisterMetadata(
				new BrowserNodeMetadata("PropertiesRootNode") {
					Ordinal = 13,
					NodeId = "PropertiesRootNode.ComponentMaps",
					UseChildTypeAsDefaultKey = true,
					DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
					FormFilter = BrowserFormType.Mixed,
					IsActionAllowed = false,
					IsBuiltIn = true,
					MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
							ParentNodeId = "PropertiesRootNode",
							MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
							ChildKey = "Component Maps"
						}
					}
				}
				);

			ComponentMapBrowserMetadata.Register(catalog);

			// User Properties has Ordinal 15, the highest under PropertiesRootNode. Its contents
			// come from UserPropertyBrowserMetadata, which is a different registrar from the
			// UserPropertyUtilBrowserMetadata called earlier.
			catalog.RegisterMetadata(
				new BrowserNodeMetadata("PropertiesRootNode") {
					Ordinal = 15,
					NodeId = "PropertiesRootNode.UserProperties",
					UseChildTypeAsDefaultKey = true,
					DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
					FormFilter = BrowserFormType.Mixed,
					IsActionAllowed = false,
					IsBuiltIn = true,
					MatchingRules = new System.Collections.ObjectModel.Collection<BrowserChildNodeMatchingRule>() {
					new BrowserChildNodeMatchingRule() {
							ParentNodeId = "PropertiesRootNode",
							MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByName,
							ChildKey = "User Properties"
						}
					}
				}
				);

			UserPropertyBrowserMetadata.Register(catalog);
		}

		/// <summary>
		/// Registers an entry through ODFFormUnitOpBrowserMetadata for each extension unit
		/// operation type name that the session reports and that has not been recorded before.
		/// Names are compared after upper-casing with the invariant culture, so names that differ
		/// only in case count as one. A repeated call registers only names that no earlier call
		/// recorded. The method does nothing when no session can be resolved.
		/// </summary>
		internal static void RegisterNewExtensionMetadata(IHysysBrowserMetadataCatalog catalog) {
			// The session comes from the catalog's container. When it resolves to null, nothing is
			// registered or recorded, so a later call that does have a session still registers
			// every type.
			IHysysAppSession session = catalog.Container.Resolve<IHysysAppSession>();
			if (session != null) {
				// Worked example: the session reports "Foo", "FOO", null and "Bar", and "BAR" was
				// recorded by an earlier call. Upper-casing gives FOO, FOO, null, BAR. Except
				// keeps the distinct values that are not in registeredExtensions, which yields FOO
				// and null, so FOO is registered once and null is skipped below. Except builds its
				// exclusion set when the loop starts, so names added to the list inside the loop
				// do not affect this pass.
				foreach (string type in 
					session.GetDerivedTypes("ExtensionUnitOperationObject", false).Select(type => type?.ToUpperInvariant()).Except(registeredExtensions)) {
					// Null names, which the ?. operator passes through unchanged, and empty names
					// are skipped and never recorded.
					if (!string.IsNullOrEmpty(type)) {
						ODFFormUnitOpBrowserMetadata.Register(catalog, type);
						// A name is recorded only after its Register call returns. If that call
						// throws, the name stays unrecorded and a later call tries it again.
						registeredExtensions.Add(type);
					}
				}
			}
		}

		/// <summary>
		/// Because the list is static, it outlives any single catalog. A name recorded while
		/// filling one catalog is skipped by later calls, even when they pass a different catalog.
		/// Values are stored upper-cased.
		/// </summary>
		internal readonly static ICollection<string> registeredExtensions = new List<string>();
	}

}
