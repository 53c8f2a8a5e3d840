/*
 * Drives the map's storage views: it fills the product pickers, hides catalogue overlays, finds
 * the features under a clicked point, and redraws the highlight, inventory, basket and
 * paper-management layers from stored item lists. Most of the add and remove methods first rebuild
 * a layer from its storage file, then, when the hide-selected box is checked, exclude or
 * re-include the matching catalogue features and refresh the overlay of the chart now being
 * viewed. ShowStorageLayer does that rebuild: it picks items by the digital/paper and
 * current-catalogue switches, can narrow them by folio scale, and hands them to the map manager.
 * All of it shares baseMap, __mapManager, __currentViewChart and __currentTabMode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Catalogue.Manager;
using Catalogue.Repository;
using Catalogue.ThinkGeoMap;
using Telerik.Windows;
using Telerik.Windows.Controls;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.WpfDesktopEdition;

namespace Catalogue {
	public partial class MainWindow:Window {
		/// <summary>
		/// Each combo is cleared before it is filled, so calling this again does not duplicate
		/// entries. Combo_PaperCharts has an extra "All" entry first, so its indexes are one higher
		/// than in Combo_SelectedPaperCharts for the same text: "Korea Chart" is index 1 there and
		/// index 2 here.
		/// </summary>
		void Initial_ComboBox() {
			Combo_SelectedDigitalCharts.Items.Clear();
			Combo_SelectedDigitalCharts.Width=330;
			Combo_SelectedDigitalCharts.Items.Add("AVCS(ADMIRALTY Vector Chart Service)");
			Combo_SelectedDigitalCharts.Items.Add("ARCS(ADMIRALTY Raster Chart Service)");
			Combo_SelectedDigitalCharts.Items.Add("e-NP(ADMIRALTY Sailing Directions)");
			Combo_SelectedDigitalCharts.Items.Add("ADP(ADMIRALTY TotalTide)");
			Combo_SelectedDigitalCharts.Items.Add("ADP(ADMIRALTY Digital List of Lights)");
			Combo_SelectedDigitalCharts.Items.Add("ADP(ADMIRALTY Digital List of Radio Signals Vol 1,3,4,5)");
			Combo_SelectedDigitalCharts.Items.Add("ADP(ADMIRALTY Digital List of Radio Signals Vol 2)");
			Combo_SelectedDigitalCharts.Items.Add("ADP(ADMIRALTY Digital List of Radio Signals Vol 6)");
			Combo_SelectedPaperCharts.Items.Clear();
			Combo_SelectedPaperCharts.Width=200;
			Combo_SelectedPaperCharts.Items.Add("ADMIRALTY Chart");
			Combo_SelectedPaperCharts.Items.Add("Korea Chart");
			Combo_SelectedPaperCharts.Items.Add("Japan Chart");
			Combo_SelectedPaperCharts.Items.Add("Australia Chart");
			Combo_SelectedPaperCharts.Items.Add("U.S Chart");
			Combo_SelectedPaperCharts.Items.Add("ADMIRALTY Sailing Directions");
			Combo_SelectedPaperCharts.Items.Add("ADMIRALTY Tide Tables");
			Combo_SelectedPaperCharts.Items.Add("ADMIRALTY List of Lights");
			Combo_SelectedPaperCharts.Items.Add("ADMIRALTY List of Radio Signals");
			Combo_PaperCharts.Items.Clear();
			Combo_PaperCharts.Width=200;
			Combo_PaperCharts.Items.Add("All");
			Combo_PaperCharts.Items.Add("ADMIRALTY Chart");
			Combo_PaperCharts.Items.Add("Korea Chart");
			Combo_PaperCharts.Items.Add("Japan Chart");
			Combo_PaperCharts.Items.Add("Australia Chart");
			Combo_PaperCharts.Items.Add("U.S Chart");
			Combo_PaperCharts.Items.Add("ADMIRALTY Sailing Directions");
			Combo_PaperCharts.Items.Add("ADMIRALTY Tide Tables");
			Combo_PaperCharts.Items.Add("ADMIRALTY List of Lights");
			Combo_PaperCharts.Items.Add("ADMIRALTY List of Radio Signals");
		}
		/// <summary>
		/// Hides every catalogue overlay, looked up by name. The basket, inventory, highlight,
		/// basemap and port overlays are left as they are.
		/// </summary>
		void AllCatalogHiddenOverlay() {
			baseMap.Overlays["PAPER_PRODUCT_MANAGEMENT_OVERLAY"].IsVisible=false;
			baseMap.Overlays["AVCS_OVERLAY"].IsVisible=false;
			baseMap.Overlays["ARCS_OVERLAY"].IsVisible=false;
			baseMap.Overlays["E_NP_OVERLAY"].IsVisible=false;
			baseMap.Overlays["ADP_TT_OVERLAY"].IsVisible=false;
			baseMap.Overlays["ADP_LIGHTS_OVERLAY"].IsVisible=false;
			baseMap.Overlays["ADRS1345_OVERLAY"].IsVisible=false;
			baseMap.Overlays["ADRS2_OVERLAY"].IsVisible=false;
			baseMap.Overlays["ADRS6_OVERLAY"].IsVisible=false;
			baseMap.Overlays["KOREA_OVERLAY"].IsVisible=false;
			baseMap.Overlays["ADMIRALTY_OVERLAY"].IsVisible=false;
			baseMap.Overlays["JAPAN_OVERLAY"].IsVisible=false;
			baseMap.Overlays["AUSTRALIA_OVERLAY"].IsVisible=false;
			baseMap.Overlays["US_OVERLAY"].IsVisible=false;
			baseMap.Overlays["ASD_OVERLAY"].IsVisible=false;
			baseMap.Overlays["ATT_OVERLAY"].IsVisible=false;
			baseMap.Overlays["ALL_OVERLAY"].IsVisible=false;
			baseMap.Overlays["ALRS_OVERLAY"].IsVisible=false;
			baseMap.Overlays["KENC_OVERLAY"].IsVisible=false;
		}
		/// <summary>
		/// Returns the features under a map point, searched only in the overlays that fit the
		/// current tab. For the basket, inventory and paper-management tabs, only that tab's
		/// overlay is searched, and only while it is visible. Every other tab searches every
		/// visible catalogue overlay. Results from all matching layers are added to one list, so a
		/// feature found in two layers appears twice.
		/// </summary>
		List<Feature> CheckTheSelectCatalog(PointShape checkPoint) {
			// The point is converted by the map manager's projection to its external projection
			// before any query, so the queries run in that coordinate system.
			checkPoint=__mapManager.__proj4Projection.ConvertToExternalProjection(checkPoint) as PointShape;
			List<Feature> resultValue=new List<Feature>();
			if(__currentTabMode==TabMode.Basket) {
				if(baseMap.Overlays["BASKET_OVERLAY"].IsVisible) {
					// Each layer of the overlay is cast to FeatureLayer by the foreach. Layers are
					// opened only for the query and closed again straight after it. Hidden layers
					// are skipped.
					foreach(FeatureLayer item in((LayerOverlay) (baseMap.Overlays["BASKET_OVERLAY"])).Layers) {
						if(item.IsVisible) {
							item.Open();
							var findValue=(item as FeatureLayer).QueryTools.GetFeaturesIntersecting(checkPoint,ReturningColumnsType.AllColumns);
							item.Close();
							resultValue.AddRange(findValue.ToList());
						}
					}
				}
			} else if(__currentTabMode==TabMode.Inventory) {
				if(baseMap.Overlays["INVENTORY_OVERLAY"].IsVisible) {
					foreach(FeatureLayer overlyInventory in((LayerOverlay) baseMap.Overlays["INVENTORY_OVERLAY"]).Layers) {
						if(overlyInventory.IsVisible) {
							overlyInventory.Open();
							var findValue=(overlyInventory as FeatureLayer).QueryTools.GetFeaturesIntersecting(checkPoint,ReturningColumnsType.AllColumns);
							overlyInventory.Close();
							resultValue.AddRange(findValue.ToList());
						}
					}
				}
			} else if(__currentTabMode==TabMode.PaperProductManagement) {
				if(baseMap.Overlays["PAPER_PRODUCT_MANAGEMENT_OVERLAY"].IsVisible) {
					foreach(FeatureLayer overlyPaperProductManagement in((LayerOverlay) baseMap.Overlays["PAPER_PRODUCT_MANAGEMENT_OVERLAY"]).Layers) {
						if(overlyPaperProductManagement.IsVisible) {
							overlyPaperProductManagement.Open();
							var findValue=(overlyPaperProductManagement as FeatureLayer).QueryTools.GetFeaturesIntersecting(checkPoint,ReturningColumnsType.AllColumns);
							overlyPaperProductManagement.Close();
							resultValue.AddRange(findValue.ToList());
						}
					}
				}
			} else {
				// Overlays that are not catalogues, or that have their own tab, are skipped by
				// name. Among the rest, only the visible ones are searched.
				for(int index=0; index<baseMap.Overlays.Count(); index++) {
					if(!baseMap.Overlays[index].Name.Equals("BASEMAP_OVERLAY")&&!baseMap.Overlays[index].Name.Equals("PORT_OVERLAY")&&!baseMap.Overlays[index].Name.Equals("PAPER_PRODUCT_MANAGEMENT_OVERLAY")&&!baseMap.Overlays[index].Name.Equals("INVENTORY_OVERLAY")&&!baseMap.Overlays[index].Name.Equals("BASKET_OVERLAY")&&!baseMap.Overlays[index].Name.Equals("HIGHLIGHT_OVERLAY")&&baseMap.Overlays[index].IsVisible) {
						foreach(FeatureLayer item in((LayerOverlay) baseMap.Overlays[index]).Layers) {
							if(item.IsVisible) {
								// If a layer fails, its error message is shown and the loop goes
								// on to the next layer, so one bad layer does not stop the search.
								try {
									item.Open();
									// Instead of the bare point, a small square 0.0002 units wide
									// is queried, centred on it. For a point at (126.5, 37.2), the
									// corners run from 126.4999 to 126.5001 and from 37.1999 to
									// 37.2001. Only the "Selected Chart" column is returned,
									// whereas the tab branches return all columns.
									double env=0.0001;
									var bbox=new RingShape(new List<Vertex> { new Vertex(checkPoint.X-env,checkPoint.Y-env),new Vertex(checkPoint.X-env,checkPoint.Y+env),new Vertex(checkPoint.X+env,checkPoint.Y+env),new Vertex(checkPoint.X+env,checkPoint.Y-env) });
									var findValue=(item as FeatureLayer).QueryTools.GetFeaturesIntersecting(bbox,new string[] { "Selected Chart" });
									item.Close();
									resultValue.AddRange(findValue.ToList());
								} catch(Exception ex) {
									MessageBox.Show(ex.Message.ToString());
								}
							}
						}
					}
				}
			}
			return resultValue;
		}
		/// <summary>
		/// Assumes a popup is open. The field is set to null so that later code sees no popup, and
		/// Activate brings the main window back to the front.
		/// </summary>
		public void CloseSelectedItemsPopup() {
			__selectedItemPopup.Close();
			__selectedItemPopup=null;
			Activate();
		}
		/// <summary>
		/// Redraws the highlight layer from the highlight file. The item argument is not read here.
		/// </summary>
		public void AddHighlightItem(string item) {
			ShowHightLayer();
		}
		/// <summary>
		/// Saves the whole list to the highlight file first, so that the redraw that follows picks
		/// it up.
		/// </summary>
		public void AddHighlightItemAll(List<string> itemList) {
			FileHandlerClass.AddItemAll(Global.PATH_HIGHLIGHT,itemList);
			ShowHightLayer();
		}
		public void RemoveHighlightItem(string item) {
			ShowHightLayer();
		}
		/// <summary>
		/// Clears the highlight file, then redraws, which leaves the highlight layer empty but
		/// visible.
		/// </summary>
		public void RemoveHighlightItemAll() {
			FileHandlerClass.RemoveItemAll(Global.PATH_HIGHLIGHT);
			ShowHightLayer();
		}
		/// <summary>
		/// The items argument is replaced by the list that ShowLayer_Aldalin2 returns, so what the
		/// caller passed is not used. IsChecked.Value throws if the check box is in its
		/// indeterminate (null) state.
		/// </summary>
		public void AddInventoryItem(List<string> items) {
		    items=ShowLayer_Aldalin2("INVENTORY",Global.PATH_INVENTORY,CheckBox_ViewDigitalProducts.IsChecked,CheckBox_ViewPaperProducts.IsChecked);
			if(CheckBox_HideSelectedProducts.IsChecked.Value) {
				List<Feature> removeValue=LayerHandlerClass.FindeInternalFeatures(baseMap,items);
				ExcludeFeature(removeValue);
				// The overlay key is the current chart code plus "_OVERLAY"; for example, "AVCS"
				// becomes "AVCS_OVERLAY". With no chart in view, nothing is refreshed.
				if(__currentViewChart!=null) {
					LayerOverlay overlay=baseMap.Overlays[__currentViewChart+"_OVERLAY"] as LayerOverlay;
					baseMap.Refresh(overlay);
				}
			}
		}
	    /// <summary>
	    /// Each StorageItem is turned into the same string form as the stored lines, through its
	    /// item builder, so that FindeInternalFeatures can match them against map features. The ==
	    /// true test treats an indeterminate check box as unchecked.
	    /// </summary>
	    public void AddInventoryItemWithList_ALDALIN(List<StorageItem> itemList) {
	        ShowLayer_Aldalin("Inventory",CheckBox_CurrentCatalogOnly.IsChecked,CheckBox_ActiveFolioTypeOnly.IsChecked);
	        if(CheckBox_HideSelectedProducts.IsChecked==true) {
	            var itemStringItemList=new List<string>();
	            foreach(var item in itemList) {
	                itemStringItemList.Add(item.ToItemBuilder().ToString());
	            }

	            List <Feature> removeValue=LayerHandlerClass.FindeInternalFeatures(baseMap,itemStringItemList);
	            ExcludeFeature(removeValue);
	            if(__currentViewChart!=null) {
	                var overlay=baseMap.Overlays[__currentViewChart+"_OVERLAY"] as LayerOverlay;
	                baseMap.Refresh(overlay);
	            }
	        }
	    }
	    /// <summary>
	    /// Works the same way as the inventory version, but first redraws the basket layer through
	    /// ShowLayer_Aldalin.
	    /// </summary>
	    public void AddBasketItemWithList_ALDALIN(List<StorageItem> itemList) {
	        ShowLayer_Aldalin("Basket",CheckBox_CurrentCatalogOnly.IsChecked,CheckBox_ActiveFolioTypeOnly.IsChecked);
	        if(CheckBox_HideSelectedProducts.IsChecked==true) {
	            var itemStringItemList=new List<string>();
	            foreach(var item in itemList) {
	                itemStringItemList.Add(item.ToItemBuilder().ToString());
	            }

	            List<Feature> removeValue=LayerHandlerClass.FindeInternalFeatures(baseMap,itemStringItemList);
	            ExcludeFeature(removeValue);
	            if(__currentViewChart!=null) {
	                var overlay=baseMap.Overlays[__currentViewChart+"_OVERLAY"] as LayerOverlay;
	                baseMap.Refresh(overlay);
	            }
	        }
	    }
	    /// <summary>
	    /// The items to hide come from ShowLayer_Aldalin's result, not from the caller. An empty
	    /// result skips the lookup and the refresh.
	    /// </summary>
	    public void AddBasketItem(List<string> items) {
		    items=ShowLayer_Aldalin("Basket",CheckBox_CurrentCatalogOnly.IsChecked,CheckBox_ActiveFolioTypeOnly.IsChecked);
			if(CheckBox_HideSelectedProducts.IsChecked.Value) {
				if(CheckBox_HideSelectedProducts.IsChecked.Value&&items.Count>0) {
					List<Feature> removeValue=LayerHandlerClass.FindeInternalFeatures(baseMap,items);
					ExcludeFeature(removeValue);
					if(__currentViewChart!=null) {
						LayerOverlay overlay=baseMap.Overlays[__currentViewChart+"_OVERLAY"] as LayerOverlay;
						baseMap.Refresh(overlay);
					}
				}
			}
		}
		/// <summary>
		/// Undoes the hiding done by AddBasketItem: the matching features are included again, but
		/// only while the hide-selected option is on.
		/// </summary>
		public void RemoveBasketItem(List<string> items) {
			ShowLayer_Aldalin("Basket",CheckBox_CurrentCatalogOnly.IsChecked,CheckBox_ActiveFolioTypeOnly.IsChecked);
			if(CheckBox_HideSelectedProducts.IsChecked.Value) {
				List<Feature> removeValue=LayerHandlerClass.FindeInternalFeatures(baseMap,items);
				IncludeFeature(new Collection<Feature>(removeValue));
				if(__currentViewChart!=null) {
					LayerOverlay overlay=baseMap.Overlays[__currentViewChart+"_OVERLAY"] as LayerOverlay;
					baseMap.Refresh(overlay);
				}
			}
		}
		/// <summary>
		/// Only redraws the paper-management layer from its file. No features are hidden or
		/// restored.
		/// </summary>
		public void AddPaperProductManagementItem(List<string> items) {
		    ShowLayer_Aldalin2("PAPER_PRODUCT_MANAGEMENT",Global.PATH_PAPERMANGEMENT,CheckBox_ViewDigitalProducts.IsChecked,CheckBox_ViewPaperProducts.IsChecked);
		}
		/// <summary>
		/// Rebuilds the inventory layer, then re-includes the removed items' features when hiding
		/// is on.
		/// </summary>
		public void RemoveInventoryItem(List<string> items) {
		    ShowLayer_Aldalin2("INVENTORY",Global.PATH_INVENTORY,CheckBox_ViewDigitalProducts.IsChecked,CheckBox_ViewPaperProducts.IsChecked);
			if(CheckBox_HideSelectedProducts.IsChecked.Value) {
				List<Feature> removeValue=LayerHandlerClass.FindeInternalFeatures(baseMap,items);
				IncludeFeature(new Collection<Feature>(removeValue));
				if(__currentViewChart!=null) {
					LayerOverlay overlay=baseMap.Overlays[__currentViewChart+"_OVERLAY"] as LayerOverlay;
					baseMap.Refresh(overlay);
				}
			} 
		}
		public void RemovePaperProductManagementItem(List<string> items) {
		    ShowLayer_Aldalin2("PAPER_PRODUCT_MANAGEMENT",Global.PATH_PAPERMANGEMENT,CheckBox_ViewDigitalProducts.IsChecked,CheckBox_ViewPaperProducts.IsChecked);
		}
		/// <summary>
		/// The in-memory HIGHLIGHT layer is cleared and rebuilt from the whole highlight file. If
		/// the file yields null, the layer stays empty, but the overlay is still shown and
		/// refreshed.
		/// </summary>
		public void ShowHightLayer() {
			LayerOverlay overlay=baseMap.Overlays["HIGHLIGHT_OVERLAY"] as LayerOverlay;
			InMemoryFeatureLayer layer=overlay.Layers["HIGHLIGHT"] as InMemoryFeatureLayer;
			layer.InternalFeatures.Clear();
			var itemString=FileHandlerClass.GetItemAllList(Global.PATH_HIGHLIGHT);
			if(itemString!=null) {
				__mapManager.AddStorageFeatureLayer(layer,itemString);
			}
			overlay.IsVisible=true;
			baseMap.Refresh(overlay);
		}
	    /// <summary>
	    /// Rebuilds a storage layer from its file and returns the items read. The returned list is
	    /// taken before any folio filtering, so it can hold items that are not drawn. The layer
	    /// type is upper-cased to find both the overlay and its layer: "Basket" gives overlay
	    /// "BASKET_OVERLAY" and layer "BASKET".
	    /// </summary>
	    public List<string> ShowStorageLayer(string layerType,string filePath,bool? bIsShowDigitalProducts,bool? bIsShowPaperProducts) {
	        layerType=layerType.ToUpper();
	        LayerOverlay overlay=null;
	        InMemoryFeatureLayer layer=null;
	        overlay=baseMap.Overlays[layerType+"_OVERLAY"] as LayerOverlay;
	        layer=overlay.Layers[layerType] as InMemoryFeatureLayer;
	        layer.InternalFeatures.Clear();
	        List<string> itemString=new List<string>();
	        // The paper-management layer always loads every item, whatever the digital and paper
	        // switches say.
	        if(layerType.Equals("PAPER_PRODUCT_MANAGEMENT")) {
	            itemString=FileHandlerClass.GetItemAllList(filePath);
	        } else {
	            // The two switches choose the source: digital only loads "DIGITAL" items, paper
	            // only loads "PAPER" items, and both load everything. With current-catalogue-only
	            // checked, any of these instead loads only the items of the chart type in view. If
	            // neither switch is true, or either is null, the list stays empty.
	            if(bIsShowDigitalProducts==true&&bIsShowPaperProducts==false) {
	                if(CheckBox_CurrentCatalogOnly.IsChecked==true) {
	                    itemString=FileHandlerClass.GetItemListForType(filePath,__currentViewChart);
	                } else {
	                    itemString=FileHandlerClass.GetItemListForProducts(filePath,"DIGITAL");
	                }
	            } else if(bIsShowDigitalProducts==false&&bIsShowPaperProducts==true) {
	                if(CheckBox_CurrentCatalogOnly.IsChecked==true&&__currentViewChart!=null) {
	                    itemString=FileHandlerClass.GetItemListForType(filePath,__currentViewChart);
	                } else {
	                    itemString=FileHandlerClass.GetItemListForProducts(filePath,"PAPER");
	                }
	            } else if(bIsShowDigitalProducts==true&&bIsShowPaperProducts==true) {
	                if(CheckBox_CurrentCatalogOnly.IsChecked==true&&__currentViewChart!=null) {
	                    itemString=FileHandlerClass.GetItemListForType(filePath,__currentViewChart);
	                } else {
	                    itemString=FileHandlerClass.GetItemAllList(filePath);
	                }
	            }
	        }
	        // Folio-scale filtering applies only to the chart codes listed below. Any other code,
	        // no chart in view, or the box left unchecked loads the items unfiltered.
	        if(CheckBox_ActiveFolioTypeOnly.IsChecked==true) {
	            if(__currentViewChart!=null) {
	                if(__currentViewChart.Equals("KENC")||__currentViewChart.Equals("AVCS")||
	                    __currentViewChart.Equals("ARCS")||__currentViewChart.Equals("KOREA")||__currentViewChart.Equals("ADMIRALTY")||
	                    __currentViewChart.Equals("JAPAN")||__currentViewChart.Equals("AUSTRALIA")||
	                    __currentViewChart.Equals("US")||__currentViewChart.Equals("ATT")||__currentViewChart.Equals("ALL")||
	                    __currentViewChart.Equals("ALRS")) {
	                    var filteringString=new List<string>();
	                    foreach(var item in itemString) {
	                        // Items are tab-separated records. Column 3 holds the scale text, and
	                        // an empty value marks the item as having no scale.
	                        var featureType=item.Split('\t')[3];
	                        // An item with no scale is kept only when the small-scale check box
	                        // for the chart in view is ticked. AVCS and KENC use the overview box
	                        // instead.
	                        if(featureType==null||featureType=="") {
	                            if((__currentViewChart.Equals("AVCS")||__currentViewChart.Equals("KENC"))&&
	                            CheckBox_Scale_Overview.IsChecked==true) {
	                                filteringString.Add(item);
	                            }
	                            if(__currentViewChart.Equals("ARCS")&&CheckBox_Scale_5000000.IsChecked==true) {
	                                filteringString.Add(item);
	                            }
	                            if(__currentViewChart.Equals("KOREA")&&CheckBox_Paper_Korea_Scale_5000000.IsChecked==true) {
	                                filteringString.Add(item);
	                            }
	                            if(__currentViewChart.Equals("ADMIRALTY")&&
	                                CheckBox_Paper_Admiralty_Scale_5000000.IsChecked==true) {
	                                filteringString.Add(item);
	                            }
	                            if(__currentViewChart.Equals("JAPAN")&&CheckBox_Paper_Japan_Scale_5000000.IsChecked==true) {
	                                filteringString.Add(item);
	                            }
	                            if(__currentViewChart.Equals("AUSTRALIA")&&
	                                CheckBox_Paper_Australia_Scale_5000000.IsChecked==true) {
	                                filteringString.Add(item);
	                            }
	                            if(__currentViewChart.Equals("US")&&CheckBox_Paper_US_Scale_5000000.IsChecked==true) {
	                                filteringString.Add(item);
	                            }
	                            if(__currentViewChart.Equals("ATT")&&CheckBox_Paper_ATT_Scale_5000000.IsChecked==true) {
	                                filteringString.Add(item);
	                            }
	                            if(__currentViewChart.Equals("ALL")&&CheckBox_Paper_ALL_Scale_5000000.IsChecked==true) {
	                                filteringString.Add(item);
	                            }
	                            if(__currentViewChart.Equals("ALRS")&&CheckBox_Paper_ALRS_Scale_5000000.IsChecked==true) {
	                                filteringString.Add(item);
	                            }
	                        } else {
	                            // Column 0 is the item's type. For AVCS and KENC items, the scale
	                            // is read from column 10 instead of column 3.
	                            var type=item.Split('\t')[0];
	                            if(type.Equals("AVCS")||type.Equals("KENC")) {
	                                featureType=item.Split('\t')[10];
	                            }

	                            // The scale text is turned into a number by removing the spaces
	                            // and then the "1:" prefix, so "1: 50 000" becomes 50000. Text
	                            // that is still not a whole number makes Int64.Parse throw.
	                            // CheckActiveFolioScaleView then decides whether the item is kept.
	                            if(CheckActiveFolioScaleView(type,(long)Int64.Parse(featureType.Replace(" ","")
	                                .Replace("1:",""))))
	                                filteringString.Add(item);
	                        }
	                    }
	                    __mapManager.AddStorageFeatureLayer(layer,filteringString);
	                } else {
	                    __mapManager.AddStorageFeatureLayer(layer,itemString);
	                }
	            } else {
	                __mapManager.AddStorageFeatureLayer(layer,itemString);
	            }
	        } else {
	            __mapManager.AddStorageFeatureLayer(layer,itemString);
	        }
	        // The overlay is refreshed on every path, so the cleared layer is redrawn even when no
	        // items were loaded.
	        baseMap.Refresh(overlay);
	        return itemString;
	    }
	}
}
